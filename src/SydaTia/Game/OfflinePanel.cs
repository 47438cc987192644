/*
 * Shows an offline reward popup behind a mask panel. args[0] is an offline duration, capped at
 * 21600 and multiplied by the freshly recalculated current profit, then halved to give m_Reward.
 * Closing grants the reward once; confirming plays a rewarded ad and grants double when its
 * callback runs. Both paths hide with animation, and the panel closes after the hide completes.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;


namespace SydaTia.Game
{
	public class OfflinePanel : AbstractAnimPanel
	{
		[SerializeField] private Text m_TxtReward;
		[SerializeField] private Button m_BtnClose;
		[SerializeField] private Button m_BtnConfirm;
		[SerializeField] private Text m_TxtCount;

		private BigInteger m_Reward;

		protected override void OnUIInit()
		{
			base.OnUIInit();
			m_BtnClose.onClick.AddListener(OnClickClose);
			m_BtnConfirm.onClick.AddListener(OnClickConfirm);
			m_TxtCount.gameObject.SetActive(false);
		}
		
        protected override void OnPanelOpen(params object[] args)
        {
	        base.OnPanelOpen(args);
	        
	        OpenDependPanel<EngineUI>(EngineUI.MaskPanel);

	        // Without an argument, the reward text is left untouched and m_Reward keeps whatever
	        // value it already held.
	        if (args != null && args.Length > 0)
	        {
		        long offlineTime = long.Parse(args[0].ToString());
		        if (offlineTime >= 21600L)
		        {
			        offlineTime = 21600L;
		        }
		        
		        // CalcCurProfit must run before curProfit is read, or the reward uses a stale
		        // profit.
		        TSingleton<MergeMgr>.S.CalcCurProfit();
		        var profit = TSingleton<MergeMgr>.S.curProfit;
	            // Multiplying before halving keeps precision; for example, a profit of 10 and a
	            // duration of 30000 are capped to 21600, giving 10 × 21600 / 2 = 108000.
	            m_Reward = profit * offlineTime / 2;
	            m_TxtReward.text = $"+{m_Reward.BigToShortString()}福气值";
	        }
        }

        protected override void OnPanelHideComplete()
        {
	        base.OnPanelHideComplete();
	        
	        CloseSelfPanel();
        }

        protected override void OnClose()
        {
	        base.OnClose();
        }

        private void GetReward(int rate = 1)
        {
	        PlayerInfoMgr.AddGas(m_Reward * rate);
	        HideSelfWithAnim();
        }

        private void OnClickConfirm()
        {
	        // The callback's argument is ignored; the doubled reward is granted only if the ad
	        // invokes the callback.
	        GameExtensions.PlayAd("OfflineReward", (click =>
	        {
		        GetReward(2);
	        }), "Reward0");
        }
        
        private void OnClickClose()
        {
	        GetReward();
        }
    }
}
