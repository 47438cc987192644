/*
 * Drives the main gameplay HUD: it hands the drag-and-drop container and item template to
 * MergeMgr, and shows the level, the coin total and the profit per second. The labels refresh when
 * gas is added or profit is recalculated. FindGrid lets other code find the RectTransform of an
 * occupied slot.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class GamingPanel : AbstractPanel
    {
        [SerializeField] private DragnDropContainer m_Container;
        [SerializeField] private DragnDropItem m_ItemBase;
        [SerializeField] private Text m_Txtlvl, m_TxtSpeed, m_TxtCoins;
        [SerializeField] private Button m_BtnRecycle;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnRecycle.onClick.AddListener(OnClickRecycle);
            // The container gets a back-reference to this panel before MergeMgr is handed the
            // container.
            m_Container.SetHoldingPanel(this);
            MergeMgr.S.RegisterDragnDrop(m_Container, m_ItemBase);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            RegisterEvent(EventID.OnGasAdd, OnGasUpdate);
            RegisterEvent(EventID.OnProfitCalced, OnGasUpdate);
            // Fills the labels straight away instead of waiting for the first event.
            OnGasUpdate(0);
        }

        protected override void OnClose()
        {
            base.OnClose();
        }

        #region EventHandlers
        void OnGasUpdate(int key, params object[] args)
        {
            m_Txtlvl.text=string.Format("当前等级: <color=#bf0a0aFF>Lv.{0} </color> {1}", DataClassHandler<PlayerInfoData>.data.maxLevel,TDLanguageTable.Get(TDUpgradeItemTable.GetLvlItem(DataClassHandler<PlayerInfoData>.data.maxLevel).name));
            m_TxtCoins.text = string.Format("{0}", PlayerInfoMgr.GetGasCount().BigToShortString("",BigIntToShortHelper.ShortType.ShortLine));
            m_TxtSpeed.text = string.Format("{0}/秒",MergeMgr.S.strCurProfit);
        }
        void OnClickRecycle()
        {
            TMonoSingleton<AudioMgr>.S.PlaySound(TDConstTable.QueryString<ConstType>(ConstType.SOUND_DEFAULT_BUTTON, ""));
            // The recycle button only plays a sound and shows a hint, because recycling itself is
            // done by dragging.
            FloatMessage.S.ShowMsg("不需要的猪猪可拖拽到回收兑换福气");
        }
        #endregion
        public RectTransform FindGrid(string index) {
            // int.Parse throws on non-numeric input. A positive index scans the slots from 0
            // upward and returns the first occupied one, while zero or a negative index scans down
            // from the last slot. The result is null when no slot holds an item.
            if (int.Parse(index)>0) {
                for (int i = 0; i < m_Container.dictAllSlots.Count; i++) {
                    if (m_Container.dictAllSlots[i].item!=null) return m_Container.dictAllSlots[i].rectTransform();
                }
            } else {
                for (int i = m_Container.dictAllSlots.Count-1; i >=0; i--) {
                    if (m_Container.dictAllSlots[i].item != null) return m_Container.dictAllSlots[i].rectTransform();
                }
            }
            return null;
        }
    }
}
