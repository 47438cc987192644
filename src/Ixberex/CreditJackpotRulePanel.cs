/*
 * Shows the jackpot rules over a mask panel, turning literal backslash-n sequences and <br> tags
 * in the rule text into line breaks.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    public class CreditJackpotRulePanel : AbstractPanel
    {
        [SerializeField] private Button m_BtnBack;
        [SerializeField] private Text m_TxtRule;

        protected override void OnUIInit()
        { 
            m_BtnBack.onClick.AddListener(OnClickBack);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
            // The verbatim string matches a backslash followed by n. Running the replacement again
            // on reopen changes nothing.
            m_TxtRule.text = m_TxtRule.text.Replace(@"\n", "\n");
            m_TxtRule.text = m_TxtRule.text.Replace("<br>", "\n");
        }

        void OnClickBack()
        {
            CloseSelfPanel();
        }

    }
}
