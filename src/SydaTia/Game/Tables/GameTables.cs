/*
 * Row and table classes for the merge game's level data, plus the list of tables GameEntry loads.
 * TDUpgradeItemTable holds each level's prices, profit, icon and mission id. TDUnlockLevelTable
 * maps the record level to the highest level that can be bought. GameEntry combines gameMetaData
 * with the credit tables before loading.
 */
using Ixberex;

namespace SydaTia.Game
{
    public class TDUpgradeItem
    {
        public int level { get; private set; }
        public string name { get; private set; }
        public string icon { get; private set; }
        public string priceInit { get; private set; }
        public float priceRate { get; private set; }
        /// <summary>
        /// Recycle price and profit are text; MergeMgr turns them into BigInteger, so values beyond
        /// long range still load.
        /// </summary>
        public string priceRecycle { get; private set; }
        public string profit { get; private set; }
        public int unlockPrize { get; private set; }
        public string serverId { get; private set; }
    }

    public class TDUpgradeItemTable : TDTable<TDUpgradeItemTable, TDUpgradeItem>
    {
        public static TDUpgradeItem GetLvlItem(int level)
        {
            // Returns the first row for the level, or null when the level has no row.
            return dataList.Find(r => r.level == level);
        }

        public static TDUpgradeItem GetServerItem(string serverId)
        {
            return dataList.Find(r => r.serverId == serverId);
        }
    }

    public class TDUnlockLevel
    {
        public int level { get; private set; }
        public int level_Buy_Cash { get; private set; }
    }

    public class TDUnlockLevelTable : TDTable<TDUnlockLevelTable, TDUnlockLevel>
    {
        /// <summary>
        /// Returns null for a level with no row, which PlayerInfoData.UpdateUnlocked then
        /// dereferences.
        /// </summary>
        public static TDUnlockLevel GetData(int level)
        {
            return dataList.Find(r => r.level == level);
        }
    }

    public static class TDTableConfig
    {
        /// <summary>
        /// An expression body, so each read builds a new array.
        /// </summary>
        public static TDTableMetaData[] gameMetaData => new TDTableMetaData[]
        {
            TDConstTable.metaData,
            TDLanguageTable.metaData,
            TDUpgradeItemTable.metaData,
            TDUnlockLevelTable.metaData,
        };
    }
}
