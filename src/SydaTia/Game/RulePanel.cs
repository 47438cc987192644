/*
 * Shows the rules popup with a mask panel opened as a dependency. The close button starts the hide
 * animation, and only when that animation completes does OnPanelHideComplete close the panel.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;


namespace SydaTia.Game
{
	public class RulePanel : AbstractAnimPanel
	{
		[SerializeField] private Button m_BtnClose;

		protected override void OnUIInit()
		{
			base.OnUIInit();
			m_BtnClose.onClick.AddListener(OnClickClose);
		}
		
        protected override void OnPanelOpen(params object[] args)
        {
	        base.OnPanelOpen(args);        
	        
	        OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
        }

        protected override void OnClose()
        {
	        base.OnClose();
        }
        
        protected override void OnPanelHideComplete()
        {
	        base.OnPanelHideComplete();
	        
	        // Closing here rather than in OnClickClose lets the hide animation finish first.
	        CloseSelfPanel();
        }

        private void OnClickClose()
        {
	        HideSelfWithAnim();
        }
    }
}
