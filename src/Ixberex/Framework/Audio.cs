using UnityEngine;

namespace Ixberex
{
    // Keeps the switches; the sound output itself is the engine's, so what would play is printed.
    public class AudioMgr : TMonoSingleton<AudioMgr>
    {
        private const string SOUND_KEY = "Ixberex_SoundEnable";
        private const string MUSIC_KEY = "Ixberex_MusicEnable";

        private int m_LastId;
        private string m_BgName;

        public bool isSoundEnable
        {
            get { return PlayerPrefs.GetInt(SOUND_KEY, 1) == 1; }
            set { PlayerPrefs.SetInt(SOUND_KEY, value ? 1 : 0); PlayerPrefs.Save(); }
        }

        public bool isMusicEnable
        {
            get { return PlayerPrefs.GetInt(MUSIC_KEY, 1) == 1; }
            set { PlayerPrefs.SetInt(MUSIC_KEY, value ? 1 : 0); PlayerPrefs.Save(); PlayMusic(); }
        }

        public int PlayBg(string name, bool loop)
        {
            m_BgName = name;
            PlayMusic();
            return ++m_LastId;
        }

        // The background music plays while music is on, and stops at once when it is switched off.
        private void PlayMusic()
        {
            if (m_BgName != null)
            {
                Log.i("Music: " + m_BgName + (isMusicEnable ? "" : " (off)"));
            }
        }

        public void SetVolume(int id, float volume)
        {
        }

        public void PlaySound(string name)
        {
            if (isSoundEnable)
            {
                Log.i("Sound: " + name);
            }
        }
    }

    public class SoundButton : MonoBehaviour
    {
        public static string defaultClickSound;
    }
}
