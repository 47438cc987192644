/*
 * Animated shop panel that lists one ShopItemBase cell per upgrade-item table row. Opening it also
 * opens the mask panel as a dependency and sets the list count. Both the close button and the back
 * key start the hide animation, and the panel closes itself only when that animation completes.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class ShopPanel : AbstractAnimPanel
    {
        [SerializeField] Button m_BtnClose;
        [SerializeField] ScrollRect m_Scroll;
        [SerializeField] USimpleListView m_LstView;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnClose.onClick.AddListener(OnClickClose);

            // The renderer is set once at init, and each cell index is passed straight to
            // ShopItemBase.SetItem as the table row.
            m_LstView.SetCellRenderer(OnCellRenderer);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            
            OpenDependPanel(EngineUI.MaskPanel);

            m_LstView.SetDataCount(TDUpgradeItemTable.count);
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            // The real close waits for the hide animation, so the exit tween plays in full.
            CloseSelfPanel();
        }

        protected override void OnClose()
        {
            base.OnClose();
        }

        void OnClickClose()
        {
            HideSelfWithAnim();
        }

        void OnCellRenderer(Transform trsRoot, int index)
        {
            var item = trsRoot.GetComponent<ShopItemBase>();
            // Cells without a ShopItemBase component are left untouched.
            if (item == null)
                return;
            item.SetItem(this, index);
        }

        public override BackKeyCodeResult OnBackKeyDown()
        {
            OnClickClose();
            // Reports the back key as processed and blocking after starting the close.
            return BackKeyCodeResult.PROCESS_AND_BLOCK;
        }
    }
}
