/*
 * Runs the settings screen. It displays the application version and opens three fixed web pages in
 * the system browser through Application.OpenURL. Closing by button or back key both go through
 * CloseSelfPanel. OnClose then sends OnCreditSettingBack, which MyInfoPanel uses to show its ad
 * again.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class SettingPanel : AbstractPanel
    {
        [SerializeField] private Button m_BtnClose;
        [SerializeField] private Button m_BtnQA;
        [SerializeField] private Button m_BtnUA;
        [SerializeField] private Button m_BtnPA;
        [SerializeField] private Text m_TxtVer;
        
        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnClose.onClick.AddListener(OnClickClose);
            m_BtnQA.onClick.AddListener(OnClickQA);
            m_BtnUA.onClick.AddListener(OnClickUA);
            m_BtnPA.onClick.AddListener(OnClickPA);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);

            // Application.version is the player version string set in the Unity build settings.
            m_TxtVer.text = Application.version;
        }

        protected override void OnClose()
        {
            base.OnClose();
            // Sent from OnClose rather than the button handler, so every close path notifies
            // listeners, after the base close has run.
            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditSettingBack);
        }

        private void OnClickClose()
        {
            CloseSelfPanel();
        }

	    private void OnClickQA()
        {
			Application.OpenURL("http://www.pigstudio.example/links/happy_pig/FAQ.html");
        }

		private void OnClickUA()
        {
			Application.OpenURL("http://www.pigstudio.example/links/happy_pig/user-agreement.html");
		}
        
		private void OnClickPA()
        {
			Application.OpenURL("http://www.pigstudio.example/links/happy_pig/privacy-policy.html");
		}
		
        /// <summary>
        /// Routes the back key through the same close as the button, so the settings-back event
        /// still fires, and returns PROCESS_AND_BLOCK.
        /// </summary>
        public override BackKeyCodeResult OnBackKeyDown()
        {
            OnClickClose();
            return BackKeyCodeResult.PROCESS_AND_BLOCK;
        }
    }
}
