/*
 * Saved data for one upgrade level holds its level, purchase count and an unlock prize, plus a
 * table row and a price handler that BindConf sets up. BindConf must run before the handler, price
 * or unlock-prize fallback is read.
 */
using UnityEngine;
using Ixberex;
namespace SydaTia.Game
{
    public class MergeItemData : DataDirtyHandler
    {
        public int level = 1;
        public int buyCount = 0;

        private TDUpgradeItem m_Conf;
        private UpgradeHandler  m_Handler;
        public int unlockPrize = -1;
        
        public void BindConf()
        {
            m_Conf = TDUpgradeItemTable.GetLvlItem(level);
            m_Handler = new UpgradeHandler();
            m_Handler.SetData(m_Conf, this);
            // Overwrites any stored unlock prize with the table value.
            unlockPrize = m_Conf.unlockPrize;
        }

        public UpgradeHandler GetHandler()
        {
            return m_Handler;
        }

        public void AddBuyCount()
        {
            buyCount++;
            SetDataDirty();
        }


        public void SetUnlockPrize(int count)
        {
            unlockPrize = count;
            SetDataDirty();
        }

        public int GetUnlockPrize()
        {
            // A negative prize, like the initial -1, falls back to the table value.
            if (unlockPrize < 0)
            {
                return m_Conf.unlockPrize;
            }

            return unlockPrize;
        }


        public BigInteger GetIntPrice()
        {
            return new BigInteger(m_Handler.Price.ToString());
        }

        public BigInteger GetGoldPrice()
        {
            return new BigInteger(m_Handler.GoldPrice.ToString());
        }

        //排序从小到大
        public long GetSortingVal()
        {
            // Price divided by 2^(level-1), e.g. level 3 with price 1000 gives 1000 / 4 = 250; for
            // level 0 or below Pow returns less than 1, the cast gives 0, and the fixed value is
            // returned.
            long pow = (long) Mathf.Pow(2, level - 1);//数学公式 2level-1
            if (pow == 0)
            {
                Debug.LogError(" ");
                return 655361111;
            }

            try
            {
                return BigInteger.ToInt64(GetIntPrice() / pow);//! 可能计算后的值只1以内导致值为0 无法排序
            }
            catch (System.Exception e)
            {
                Log.e("count:" + GetIntPrice() / pow);
                Log.e("msg : " + e.Message);
                return 65535;
            }
        }
    }
}
