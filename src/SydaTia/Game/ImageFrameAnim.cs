/*
 * Plays a looping sprite animation on its object's Image. Play resets the state and starts
 * playback, and Update advances one frame each time m_FrameTime seconds have built up.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    // Cycles the Image on its object through its frames.
    public class ImageFrameAnim : MonoBehaviour
    {
        [SerializeField] private Sprite[] m_Frames;
        [SerializeField] private float m_FrameTime = 0.1f;

        private Image m_Image;
        private bool m_Playing;
        private float m_Time;
        private int m_Index;

        public void Play()
        {
            m_Image = GetComponent<Image>();
            // With no frames, playback never starts, so the modulo by m_Frames.Length never
            // divides by zero.
            m_Playing = m_Frames.Length > 0;
            m_Time = 0;
            m_Index = 0;
        }

        void Update()
        {
            if (!m_Playing)
            {
                return;
            }
            m_Time += Time.deltaTime;
            if (m_Time >= m_FrameTime)
            {
                // Subtracting keeps the leftover time; with 0.1 and a 0.25 frame time, 0.15
                // carries over. Only one frame advances per Update.
                m_Time -= m_FrameTime;
                m_Index = (m_Index + 1) % m_Frames.Length;
                m_Image.sprite = m_Frames[m_Index];
            }
        }
    }
}
