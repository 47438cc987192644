/*
 * Sends its GameObject back to the object pool a set delay after each enable, using a Timer id
 * that is -1 when no timer is running. Disabling cancels the timer, setting delayTime restarts it,
 * and no cancel is made while the application quits.
 */
using Ixberex;
using UnityEngine;
namespace SydaTia.Game
{
    public class AutoRecycleGameObject : MonoBehaviour
    {
        [SerializeField]
        float m_DelayTime = 1f;
        int m_Timer = -1;

        public float delayTime
        {
            get { return m_DelayTime; }
            set { m_DelayTime = value; StartTimer(); }
        }

        void OnEnable()
        {
            StartTimer();
        }

        void StartTimer()
        {
            if (m_Timer > 0) CancelTimer();
            m_Timer = Timer.S.Post2Scale(OnTimerTick, m_DelayTime);
        }

        void OnTimerTick(int tick)
        {
            // Cancelled first so the id is reset before the object goes back to the pool.
            CancelTimer();
            GameObjectPoolMgr.S.Recycle(this.gameObject);
        }

        void OnDisable()
        {
            CancelTimer();
        }


        void CancelTimer()
        {
            if (Ixberex.MonoSingleton.isApplicationQuit) return;
            if (m_Timer > 0)
            {
                Timer.S.Cancel(m_Timer);
                m_Timer = -1;
            }
        }
    }
}
