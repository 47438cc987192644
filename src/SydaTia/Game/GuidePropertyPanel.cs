/*
 * Shows a guide reward pop-up in which args[0] names the icon sprite and args[1] gives the coin
 * amount, displayed in short form. Closing plays the hide animation, after which the panel closes
 * itself, and OnClose sends OnGuidePropertyComplete so the guide can continue.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class GuidePropertyPanel:AbstractAnimPanel
    {
        [SerializeField]private Image m_ImgIcon;
        [SerializeField]private Text m_TxtMainValue;
        [SerializeField]private Button m_BtnClose;
        
        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnClose.onClick.AddListener(OnClickClose);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
            DealWithArgs(args);
        }
        
        void DealWithArgs(params object[] args)
        {
            // With fewer than two args, the icon and text keep whatever they showed before.
            if (args!=null&&args.Length>1)
            {
                m_ImgIcon.sprite= FindSprite(args[0].ToString());
                m_ImgIcon.SetNativeSize();
                string str = new BigInteger(args[1].ToString()).BigToShortString("",BigIntToShortHelper.ShortType.ShortLine);
                m_TxtMainValue.text = string.Format("获得{0}金币!",str);
            }
        }

        protected override void OnClose()
        {
            base.OnClose();
            // Sent from OnClose, so it fires however the panel was dismissed.
            EventSystem.S.Send(EventID.OnGuidePropertyComplete);
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }

        #region Event Handlers

        void OnClickClose()
        {
           HideSelfWithAnim();
        }

        #endregion
    }
}
