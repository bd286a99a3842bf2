namespace Ixberex
{
    /// <summary>
    /// Picks the music: PlayBgMusic starts the game's background music through AudioMgr.
    /// </summary>
    public class MusicMgr : TSingleton<MusicMgr>
    {
        private const string BG_MUSIC = "Music_Bg";

        public void PlayBgMusic()
        {
            TMonoSingleton<AudioMgr>.S.PlayMusic(BG_MUSIC);
        }
    }
}
