/*
 * Collects the name, ID and comment for a withdraw and sends them along with the mission id passed
 * as the first open argument. Pressing withdraw first opens the connection wait panel, which
 * closes itself on the progress event or on its timeout, and then issues the request.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    public class CreditWithdrawConfirmPanel : AbstractPanel
    {
        [SerializeField] private InputField m_InputName;
        [SerializeField] private InputField m_InputID;
        [SerializeField] private InputField m_InputComment;
        [SerializeField] private Button m_BtnWithdraw;
        [SerializeField] private Button m_BtnBack;
        [SerializeField] private Text m_TxtWarning;
        private string m_MissionId;
        protected override void OnUIInit()
        {
            m_BtnWithdraw.onClick.AddListener(OnClickWithdraw);
            m_BtnBack.onClick.AddListener(OnClickBack);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            OpenDependPanel(EngineUI.MaskPanel);
            if(args != null && args.Length > 0)
            {
                // Without an argument, m_MissionId keeps whatever value it had from an earlier
                // open.
                m_MissionId = args[0].ToString();
            }
            // Literal backslash-n sequences in the language text are turned into real line breaks.
            m_TxtWarning.text = TDCreditLanguageTable.GetFormat("withdraw_confirm_desc").Replace("\\n","\n");
        }

        private void OnClickBack()
        {
            CloseSelfPanel();
        }

        private void OnClickWithdraw()
        {
            TMonoSingleton<UIMgr>.S.OpenTopPanel(CreditUI.CreditServerConnectPanel);
            TSingleton<CreditServerMgr>.S.WithdrawRequest(m_MissionId, m_InputName.text, m_InputID.text, m_InputComment.text,"");
        }
    }
}
