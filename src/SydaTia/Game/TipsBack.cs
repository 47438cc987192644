/*
 * Quit-confirmation tip shown as a scaled popup. Its OK button requests application quit and logs
 * an analytics event. The close button, the back button and the device back key each shrink it
 * away and return it to the tip pool. Opening it scales it from 0 to 1 and records an "open"
 * event.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixberex;

namespace SydaTia.Game
{
    public class TipsBack : TipsBase
    {
        [SerializeField] Transform m_TrsScale;
        [SerializeField] Button m_BtnOK;
        [SerializeField] Button m_BtnClose;
        [SerializeField] Button m_BtnBack;

        protected override void Awake()
        {
            base.Awake();
            m_BtnOK.onClick.AddListener(() =>
            {
                // Quit is requested first; the analytics event and the log call follow in the same
                // handler.
                Application.Quit();
                TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("tips_back", "quit_app");
                Log.e("back");
            });

            m_BtnClose.onClick.AddListener(() =>
            {
                CloseSelf();
            });

            m_BtnBack.onClick.AddListener(() =>
            {
                CloseSelf();
            });
        }

        // The back key is heard only while the tip is out of the pool and not destroyed.
        protected override void OnEnable()
        {
            base.OnEnable();
            // Each enable adds one registration and each disable removes it, so repeated reuse
            // from the pool does not stack handlers.
            TSingleton<EventSystem>.S.Register(EngineEventID.BackKeyDown, OnBackKeyDownEvent);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            TSingleton<EventSystem>.S.UnRegister(EngineEventID.BackKeyDown, OnBackKeyDownEvent);
        }

        public override void Init(TipsMsgPanel TipsMsgPanel, params object[] parm)
        {
            base.Init(TipsMsgPanel, parm);
            // Grows m_TrsScale from 0 to 1 over the 0.25 s that SetScaleChange uses.
            SetScaleChange(m_TrsScale, 0, 1);

            TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("tips_back", "open");
        }

        void OnBackKeyDownEvent(int key, params object[] parms)
        {
            CloseSelf();
        }

        void CloseSelf()
        {
            // Shrinks to 0 first. RecycleSelf runs only in the tween's completion, so the popup
            // stays in the panel's list until the shrink finishes.
            SetScaleChange(m_TrsScale, 1, 0, () =>
            {
                RecycleSelf();
            });
        }
    }
}
