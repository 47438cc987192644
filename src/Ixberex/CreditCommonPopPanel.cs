/*
 * Shows a one-line warning popup over a mask panel. The first open argument becomes the text, and
 * an empty string shows as the literal "null". With no arguments the previous text stays, and Back
 * closes the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    public class CreditCommonPopPanel : AbstractPanel
    {
        [SerializeField] private Text m_TxtWarning;
        [SerializeField] private Button m_BtnBack;
        
        protected override void OnUIInit()
        { 
            m_BtnBack.onClick.AddListener(OnClickBack);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
            if (args != null && args.Length > 0)
            {
                m_TxtWarning.text = (String.IsNullOrEmpty(args[0].ToString())) ? "null" : args[0].ToString();
            }
        }

        void OnClickBack()
        {
            CloseSelfPanel();
        }

    }
}
