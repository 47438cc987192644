/*
 * Saved state for the merge game: gas as a decimal string, the record level, flags, per-level item
 * data and occupied board slots. After loading, OnDataLoadFinish makes sure every level in
 * TDUpgradeItemTable has a MergeItemData, indexes the items by level and attaches the shared dirty
 * recorder to items and slots. The unlocked list is rebuilt from maxLevel there and again in
 * SetMaxLevel. Every setter marks the data dirty.
 */
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
    public class PlayerInfoData : IDataClass
    {
        /// <summary>
        /// Kept as a decimal string so amounts beyond long range survive; Gas() parses it into a
        /// BigInteger.
        /// </summary>
        public string strGas = "0";
        public EInt maxLevel = 1;
        public bool m_IsGetExtraSignReward;
        public bool isGuideFinish;
        public List<MergeItemData> upgradeItems;
        public List<SlotItemData> slots;

        /// <summary>
        /// Filled by OnDataLoadFinish; GetUpgradeItemDatas returns this dictionary itself.
        /// </summary>
        private Dictionary<int, MergeItemData> m_DictItems = new Dictionary<int, MergeItemData>();
        private List<MergeItemData> m_LstUnlocked = new List<MergeItemData>();

        public PlayerInfoData()
        {
            SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
        }

        public override void InitWithEmptyData()
        {
            // A new player starts with enough gas for a few level-1 pigs.
            strGas = "1000";
            upgradeItems = new List<MergeItemData>();
            slots = new List<SlotItemData>();
        }

        public override void OnDataLoadFinish()
        {
            foreach (var conf in TDUpgradeItemTable.dataList)
            {
                // Saved items are kept, and levels missing from the save are added, so a table
                // that gains levels extends older saves.
                var item = upgradeItems.Find(x => x.level == conf.level);
                if (item == null)
                {
                    item = new MergeItemData { level = conf.level };
                    upgradeItems.Add(item);
                }
                item.SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
                item.BindConf();
                m_DictItems[conf.level] = item;
            }
            foreach (var slot in slots)
            {
                slot.SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
            }
            // Needs TDUnlockLevelTable loaded with a row for maxLevel, or UpdateUnlocked throws.
            UpdateUnlocked();
        }

        public BigInteger Gas()
        {
            return new BigInteger(strGas);
        }

        public void NewDay()
        {
            m_IsGetExtraSignReward = false;
            SetDataDirty();
        }

        public void SetGetExtraSignReward()
        {
            m_IsGetExtraSignReward = true;
            SetDataDirty();
        }

        public void SetGuideFinish()
        {
            isGuideFinish = true;
            SetDataDirty();
        }

        public void SetMaxLevel(int level)
        {
            maxLevel = level;
            UpdateUnlocked();
            SetDataDirty();
        }

        public Dictionary<int, MergeItemData> GetUpgradeItemDatas()
        {
            return m_DictItems;
        }

        // Always the same list: PlayerInfoMgr.GetCurrentID sorts it in place and reads it again.
        public List<MergeItemData> GetUnlockedUpgradeItems()
        {
            return m_LstUnlocked;
        }

        void UpdateUnlocked()
        {
            // For example, a row for maxLevel 5 with level_Buy_Cash 3 unlocks levels 1 to 3 for
            // buying.
            int buyLevel = TDUnlockLevelTable.GetData(maxLevel).level_Buy_Cash;
            // Cleared and refilled rather than replaced, so callers holding this list see the
            // change.
            m_LstUnlocked.Clear();
            m_LstUnlocked.AddRange(upgradeItems.FindAll(x => x.level <= buyLevel));
        }
    }
}
