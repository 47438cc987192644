using UnityEngine;

namespace Ixberex
{
    // Keeps the switches; the sound output itself is the engine's, so nothing is played here.
    public class AudioMgr : TMonoSingleton<AudioMgr>
    {
        private const string SOUND_KEY = "Ixberex_SoundEnable";
        private const string MUSIC_KEY = "Ixberex_MusicEnable";

        private int m_LastId;

        public bool isSoundEnable
        {
            get { return PlayerPrefs.GetInt(SOUND_KEY, 1) == 1; }
            set { PlayerPrefs.SetInt(SOUND_KEY, value ? 1 : 0); PlayerPrefs.Save(); }
        }

        public bool isMusicEnable
        {
            get { return PlayerPrefs.GetInt(MUSIC_KEY, 1) == 1; }
            set { PlayerPrefs.SetInt(MUSIC_KEY, value ? 1 : 0); PlayerPrefs.Save(); }
        }

        public int PlayBg(string name, bool loop)
        {
            Log.i("Music: " + name + (isMusicEnable ? "" : " (off)"));
            return ++m_LastId;
        }

        public void SetVolume(int id, float volume)
        {
        }

        public void PlaySound(string name)
        {
        }
    }

    public class SoundButton : MonoBehaviour
    {
        public static string defaultClickSound;
    }
}
