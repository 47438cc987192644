/*
 * Keeps the board's saved slot list in PlayerInfoData in step with the drag-and-drop container,
 * and turns slot levels into gas profit. RegisterDragnDrop must run before Init. Init opens the
 * panels, puts an item into each saved slot, computes profit and posts OnProfitTick to the timer.
 * GenNewItem, SwitchItemData, MergeItemData and RemoveItemData update the saved slots after board
 * changes. A merge past the record level raises maxLevel and submits that level's mission.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class MergeMgr : TSingleton<MergeMgr>
    {
        private DragnDropContainer m_Container;
        private DragnDropItem m_ItemBase;
        private BigInteger m_CurProfit = 0;

        public BigInteger curProfit
        {
            get { return m_CurProfit; }
        }

        public string strCurProfit
        {
            get { return m_CurProfit.BigToShortString("", BigIntToShortHelper.ShortType.ShortLine); }
        }

        public bool isFull
        {
            get { return m_Container.isFull; }
        }

        PlayerInfoData data
        {
            get { return DataClassHandler<PlayerInfoData>.data; }
        }

        public void Init()
        {
            UIMgr.S.OpenPanel(UIID.GamingPanel);
            UIMgr.S.OpenPanel(UIID.MainPanel);
            TMonoSingleton<CreditMgr>.S.ShowEntryUI();
            foreach (var slotData in data.slots)
            {
                // Saved slots are found by slotIndex. PopEmptySlot(slot) claims that exact slot
                // from the container's empty ones before its item goes in.
                var slot = m_Container.dictAllSlots[slotData.slotIndex];
                m_Container.PopEmptySlot(slot);
                PutItem(slot, slotData.lvlId);
            }
            CalcCurProfit();
            Timer.S.Post2Scale(OnProfitTick, 1, -1);
            GuideModule.CheckStart();
        }

        public void RegisterDragnDrop(DragnDropContainer container, DragnDropItem itemBase)
        {
            m_Container = container;
            m_ItemBase = itemBase;
            m_Container.Init();
        }

        public void CalcCurProfit()
        {
            // Sums each occupied slot's level profit. For example, slots at levels 1, 1 and 2 with
            // profits "5", "5" and "12" give 22. A slot level missing from the table makes
            // GetLvlItem return null and this throws.
            BigInteger profit = 0;
            foreach (var slotData in data.slots)
            {
                profit += new BigInteger(TDUpgradeItemTable.GetLvlItem(slotData.lvlId).profit);
            }
            m_CurProfit = profit;
        }

        void OnProfitTick(int count)
        {
            CalcCurProfit();
            // Each tick adds the whole current profit as gas, then announces it and refreshes the
            // items' pop info.
            PlayerInfoMgr.AddGas(m_CurProfit);
            EventSystem.S.Send(EventID.OnProfitCalced);
            m_Container.ShowItemPopInfo();
        }

        // The gas a rewarded ad grants when gas runs short: the price of the current buy level.
        public BigInteger GetGasSupplyVal()
        {
            return PlayerInfoMgr.GetBuyGasPrice(PlayerInfoMgr.GetCurrentID());
        }

        public bool GenNewItem(int level)
        {
            // A full board yields null; nothing is placed or saved, and false is returned.
            var slot = m_Container.PopEmptySlot();
            if (slot == null)
            {
                return false;
            }
            PutItem(slot, level);
            var slotData = new SlotItemData();
            // New slot data gets the shared recorder so its SetData marks the save dirty; loaded
            // slots get it in OnDataLoadFinish.
            slotData.SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
            slotData.SetData(slot.id, level);
            data.slots.Add(slotData);
            EventSystem.S.Send(CreditEventID.OnCreditTaskTrigger, CreditTaskType.Buy);
            GuideModule.CheckStart();
            return true;
        }

        void PutItem(DragnDropSlot slot, int level)
        {
            var item = Object.Instantiate(m_ItemBase);
            item.gameObject.SetActive(true);
            slot.SetItem(item, level);
        }

        SlotItemData FindSlotData(int index)
        {
            return data.slots.Find(x => x.slotIndex == index);
        }

        // Called after the slots have exchanged their items (a move when des was empty).
        public void SwitchItemData(DragnDropSlot src, DragnDropSlot des)
        {
            var srcData = FindSlotData(src.id);
            var desData = FindSlotData(des.id);
            // The source record must exist. Moving from slot 3 to an empty slot 7 only rewrites
            // that record's index to 7.
            srcData.SetData(des.id, srcData.lvlId);
            if (desData != null)
            {
                desData.SetData(src.id, desData.lvlId);
            }
        }

        // Called before the merge animation: des holds the merged level from now on.
        public void MergeItemData(DragnDropSlot src, DragnDropSlot des)
        {
            // The merged level is one above the target's item, so two level-3 pigs become level 4.
            int level = des.item.itemId + 1;
            RemoveItemData(src);
            FindSlotData(des.id).SetData(des.id, level);
            // Only a new record level updates maxLevel (which rebuilds the unlocked list), submits
            // that level's serverId mission and sends OnBuyBtnClick.
            if (level > data.maxLevel)
            {
                data.SetMaxLevel(level);
                CreditServerMgr.S.MissionSubmit(TDUpgradeItemTable.GetLvlItem(level).serverId);
                EventSystem.S.Send(EventID.OnBuyBtnClick);
            }
            EventSystem.S.Send(CreditEventID.OnCreditTaskTrigger, CreditTaskType.Merge);
            GuideModule.OnMerge(level);
        }

        public void RemoveItemData(DragnDropSlot src)
        {
            // A slot with no record passes null to Remove, which removes nothing; the data is
            // still marked dirty.
            data.slots.Remove(FindSlotData(src.id));
            data.SetDataDirty();
        }

        public void RecylePrefab(DragnDropItem item, bool isRecycle)
        {
            if (isRecycle)
            {
                // Recycling refunds the level's priceRecycle as gas; otherwise the item is only
                // destroyed.
                PlayerInfoMgr.AddGas(new BigInteger(TDUpgradeItemTable.GetLvlItem(item.itemId).priceRecycle));
            }
            Object.Destroy(item.gameObject);
        }
    }
}
