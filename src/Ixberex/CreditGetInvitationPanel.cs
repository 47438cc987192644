/*
 * Lets the player enter an invitation code and send it to the server. Confirming with an empty
 * field just closes the panel. Otherwise the panel stays open until the invite-award event arrives
 * and closes it. Every close sends the settings-back event.
 */
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    public class CreditGetInvitationPanel : AbstractPanel
    {
        [SerializeField] private InputField m_InputCode;
        [SerializeField] private Button m_BtnConfirm;
        [SerializeField] private Button m_BtnBack;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnConfirm.onClick.AddListener(OnClickConfirm);
            m_BtnBack.onClick.AddListener(OnClickBack);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
            this.RegisterEvent(CreditEventID.OnCreditInviteAward, OnCreditInviteAward);
        }

        protected override void OnClose()
        {
            base.OnClose();
            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditSettingBack);
        }

        void OnClickConfirm()
        {
            AudioMgr.S.PlaySound(TDConstTable.QueryString(ConstType.SOUND_DEFAULT_BUTTON));
            // Empty input closes without contacting the server.
            if (string.IsNullOrEmpty(m_InputCode.text))
            {
                CloseSelfPanel();
                return;
            }
            
            // The panel is not closed here; it waits for OnCreditInviteAward to close it.
            TSingleton<CreditServerMgr>.S.BindInviteCode(m_InputCode.text);
        }

        void OnClickBack()
        {
            CloseSelfPanel();
        }


        void OnCreditInviteAward(int key, params object[] args)
        {
            CloseSelfPanel();
        }
        
        public override BackKeyCodeResult OnBackKeyDown()
        {
            OnClickBack();
            // The back key behaves like the back button and blocks further handling of the key.
            return BackKeyCodeResult.PROCESS_AND_BLOCK;
        }
    }
}
