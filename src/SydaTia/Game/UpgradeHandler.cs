/*
 * Prices and performs purchases of merge items for one upgrade entry. SetData binds a config row
 * and the item's saved data. The price grows geometrically with buyCount, starting from priceInit
 * at rate priceRate. Both purchase paths refuse when the merge board is full: the gas path spends
 * Price through PlayerInfoMgr.AddGas, and the gold path subtracts GoldPrice from credit points.
 * ClickButton then spawns the item and bumps the buy count.
 */
using Ixberex;

namespace SydaTia.Game
{
	public class UpgradeHandler
	{
		protected TDUpgradeItem m_Conf;
		protected MergeItemData m_Data;
		protected string m_Price = "0";

		public void SetData(TDUpgradeItem conf, MergeItemData data)
		{
			m_Data = data;
			m_Conf = conf;
			
			CalculatePrice();
		}
		
		public BigInteger Price
		{
			get
			{
				// Recomputes on every read, so the price follows buyCount changes made after
				// SetData.
				CalculatePrice();
				return new BigInteger(m_Price);
			}
		}

		public BigInteger GoldPrice
		{
			get
			{
				var price = new BigInteger(m_Conf.priceInit);
				int rate = (int)(m_Conf.priceRate * 100f);
				
				BigInteger numerator = new BigInteger(1);
				BigInteger denominator = new BigInteger(1);
				
				for (int i = 0; i < m_Data.buyCount; i++)
				{
					numerator *= rate;
					denominator *= 100;
				}
				
				// Same formula as CalculatePrice, but computed inline, so a subclass that
				// overrides CalculatePrice does not change GoldPrice.
				return  new BigInteger((price * numerator / denominator).ToString());
			}
		}

		public void ProcessGasClickAction()
		{
            if (TSingleton<MergeMgr>.S.isFull)
            {
                TSingleton<FloatMessage>.S.ShowMsg("栏位已满,请合成或回收猪猪");
                return;
            }

            // A false result from AddGas opens the property panel offering the merge manager's gas
            // supply value.
            if(PlayerInfoMgr.AddGas(-Price))
			{
                ClickButton();
            }
            else
            {
                TMonoSingleton<UIMgr>.S.OpenTopPanel(UIID.GetPropertyPanel, null,PropertyType.Gas, TSingleton<MergeMgr>.S.GetGasSupplyVal().ToString(),true);
            }
        }

		public void ProcessGoldClickAction()
		{
			if (TSingleton<MergeMgr>.S.isFull)
            {
                TSingleton<FloatMessage>.S.ShowMsg("栏位已满,请合成或回收猪猪");
                return;
            }
			
			if (DataClassHandler<CreditLocalData>.data.GetPts() >= GoldPrice)
			{
				DataClassHandler<CreditLocalData>.data.SetPtCount(DataClassHandler<CreditLocalData>.data.GetPts() - GoldPrice);
				ClickButton();
			}
			else
			{
				TSingleton<FloatMessage>.S.ShowMsg("金币不足");
			}
		}
		
		/// <summary>
		/// buyCount rises and OnBuyBtnClick is sent only when MergeMgr generates an item of
		/// m_Data.level, so the next price step applies only after a real spawn.
		/// </summary>
		public virtual void ClickButton()
		{
			if (TSingleton<MergeMgr>.S.GenNewItem(m_Data.level))
			{
				m_Data.AddBuyCount();
				TSingleton<EventSystem>.S.Send(EventID.OnBuyBtnClick);
			}
		}

		protected virtual void CalculatePrice()
		{
			var price = new BigInteger(m_Conf.priceInit);
			// priceRate is truncated to a whole percent. The price is priceInit * rate^n / 100^n,
			// with integer division done once at the end. Example: priceInit 100, priceRate 1.5
			// and buyCount 2 give 100*150*150/10000 = 225.
			int rate = (int)(m_Conf.priceRate * 100f);
			
			BigInteger numerator = new BigInteger(1);
			BigInteger denominator = new BigInteger(1);
			
			for (int i = 0; i < m_Data.buyCount; i++)
			{
				numerator *= rate;
				denominator *= 100;
			}
			
			m_Price = ((price * numerator) / denominator).ToString();
		}
		
		/// <summary>
		/// Affordability compares gas with m_Data.GetIntPrice(), not with Price.
		/// </summary>
		public virtual bool CheckBtnAvailiable()
		{
		    return PlayerInfoMgr.GetGasCount() >= (m_Data.GetIntPrice());
		}

	}
}
