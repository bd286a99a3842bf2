using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Plays the background music and the sounds. Music and sound can each be switched off; the
    /// choice is kept in PlayerPrefs across restarts.
    /// </summary>
    public class AudioMgr : TMonoSingleton<AudioMgr>
    {
        private const string MUSIC_ENABLE_KEY = "audio_music_enable";
        private const string SOUND_ENABLE_KEY = "audio_sound_enable";

        private AudioSource m_MusicSource;
        private AudioSource m_SoundSource;
        private bool m_IsMusicEnable = true;
        private bool m_IsSoundEnable = true;
        private Dictionary<string, AudioClip> m_ClipMap = new Dictionary<string, AudioClip>();

        /// <summary>
        /// Reads the saved switches; safe to call again.
        /// </summary>
        public override void OnSingletonInit()
        {
            if (m_MusicSource == null)
            {
                m_MusicSource = gameObject.AddComponent<AudioSource>();
                m_MusicSource.loop = true;
                m_SoundSource = gameObject.AddComponent<AudioSource>();
            }
            m_IsMusicEnable = PlayerPrefs.GetInt(MUSIC_ENABLE_KEY, 1) == 1;
            m_IsSoundEnable = PlayerPrefs.GetInt(SOUND_ENABLE_KEY, 1) == 1;
            m_MusicSource.mute = !m_IsMusicEnable;
            m_SoundSource.mute = !m_IsSoundEnable;
        }

        public bool isMusicEnable
        {
            get { return m_IsMusicEnable; }
            set
            {
                m_IsMusicEnable = value;
                m_MusicSource.mute = !value;
                PlayerPrefs.SetInt(MUSIC_ENABLE_KEY, value ? 1 : 0);
                PlayerPrefs.Save();
            }
        }

        public bool isSoundEnable
        {
            get { return m_IsSoundEnable; }
            set
            {
                m_IsSoundEnable = value;
                m_SoundSource.mute = !value;
                PlayerPrefs.SetInt(SOUND_ENABLE_KEY, value ? 1 : 0);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Loops the named clip as the music; it stays silent while music is off.
        /// </summary>
        public void PlayMusic(string clipName)
        {
            AudioClip clip = GetClip(clipName);
            if (clip == null || m_MusicSource.clip == clip)
            {
                return;
            }
            m_MusicSource.clip = clip;
            m_MusicSource.Play();
        }

        /// <summary>
        /// Plays the named sound on the sound channel, replacing the one playing.
        /// </summary>
        public void PlaySound(string clipName)
        {
            if (!m_IsSoundEnable)
            {
                return;
            }
            AudioClip clip = GetClip(clipName);
            if (clip == null)
            {
                return;
            }
            m_SoundSource.clip = clip;
            m_SoundSource.Play();
        }

        /// <summary>
        /// Plays the named sound once, over whatever else plays.
        /// </summary>
        public void PlaySoundShoot(string clipName)
        {
            if (!m_IsSoundEnable)
            {
                return;
            }
            AudioClip clip = GetClip(clipName);
            if (clip != null)
            {
                m_SoundSource.PlayOneShot(clip);
            }
        }

        private AudioClip GetClip(string clipName)
        {
            if (string.IsNullOrEmpty(clipName))
            {
                return null;
            }
            AudioClip clip;
            if (!m_ClipMap.TryGetValue(clipName, out clip))
            {
                clip = Resources.Load<AudioClip>(clipName);
                m_ClipMap.Add(clipName, clip);
            }
            return clip;
        }
    }
}
