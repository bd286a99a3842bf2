/*
 * Holds two static int ids for audio units; both are zero until assigned.
 */
namespace SydaTia.Game
{
	public class AudioUnitID
    {       
        public static int MUSIC_BGID;  //背景音乐
        public static int MUSIC_MONSTERBATTLE;  //战斗过程
    }
}
