/*
 * Static helpers read and change the player's currency, which is stored in the save data as a
 * string, and look up per-level upgrade data and prices. The constructor loads the data and turns
 * on auto-save.
 */
using Ixberex;

namespace SydaTia.Game
{
    public class PlayerInfoMgr : DataClassHandler<PlayerInfoData>
    {
        public static DataDirtyRecorder dataDirtyRecorder = new DataDirtyRecorder();
        public PlayerInfoMgr()
        {
            Load();
            EnableAutoSave();
        }

        #region 福气

        static void AddGasCount(BigInteger count)
        {
            var newCount = data.Gas() + count;
            data.strGas = newCount.ToString();
            data.SetDataDirty();
        }

        public static BigInteger GetGasCount()
        {
            return data.Gas();
        }

        public static bool AddGas(BigInteger count)
        {
            // A spend that would leave a negative balance is refused with no change and no event,
            // e.g. a balance of 100 with -150 returns false; gains are not checked.
            if (count < 0)
            {
                if (data.Gas() + count < 0)
                {
                    return false;
                }

                AddGasCount(count);
            }
            else
            {
                AddGasCount(count);
            }

            // The flag is true only for positive amounts, so adding 0 reports false.
            EventSystem.S.Send(EventID.OnGasAdd, count > 0);
            return true;
        }

        #endregion

        public static int GetCurrentID()
        {
            // Sorts unlocked items by GetSortingVal, smallest first, and returns the first one's
            // level; with no unlocked items, index 0 throws.
            data.GetUnlockedUpgradeItems().Sort((a, b) => { return a.GetSortingVal().CompareTo(b.GetSortingVal()); });
            return data.GetUnlockedUpgradeItems()[0].level;
        }

        #region Online Data

        //根据等级获取Item
        public static MergeItemData GetUpgradeItemData(int level)
        {
            // Unknown levels give null, and the price getters below call methods on the result
            // directly, so they need a known level.
            if (data.GetUpgradeItemDatas().ContainsKey(level))
            {
                return data.GetUpgradeItemDatas()[level];
            }
            return null;
        }

        public static bool CanBuybyGas(int level)
        {
            return GetGasCount() >= GetBuyGasPrice(level);
        }

        public static BigInteger GetBuyGasPrice(int level)
        {
            var itemData = GetUpgradeItemData(level);
            return itemData.GetIntPrice();
        }

        public static BigInteger GetBuyGoldPrice(int level)
        {
            var itemData = GetUpgradeItemData(level);
            return itemData.GetGoldPrice();
        }
        #endregion
    }
}
