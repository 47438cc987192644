/*
 * Provides one entry button that opens the credit main panel as a top panel. Opening this panel
 * does no setup of its own.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    public class CreditTopEntryPanel : AbstractPanel
    {
        [SerializeField] private Button m_BtnEnter;
        protected override void OnUIInit()
        {
            m_BtnEnter.onClick.AddListener(OnClickEnter);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            
        }

        private void OnClickEnter()
        {
            TMonoSingleton<UIMgr>.S.OpenTopPanel(CreditUI.CreditMainPanel);
        }
    }
}
