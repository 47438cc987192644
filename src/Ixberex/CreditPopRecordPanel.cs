/*
 * Shows a record popup, opening a mask panel as its dependency each time it opens. Its one
 * control, the back button, closes it.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    public class CreditPopRecordPanel : AbstractPanel
    {
        [SerializeField] private Button m_BtnBack;
        protected override void OnUIInit()
        {
            m_BtnBack.onClick.AddListener(OnClickBack);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            OpenDependPanel(EngineUI.MaskPanel);
        }
        private void OnClickBack()
        {
            CloseSelfPanel();
        }
    }
}
