/*
 * Runs the main hub screen: buttons play the default click sound and open other panels, a toggle
 * switches audio, and a buy button spends gas on a merge item. m_CurrentBuyLvl holds the level
 * being offered. It is read from PlayerInfoMgr at init and again on each OnBuyBtnClick event. The
 * buy label and cost are refreshed on gas-add and buy events, along with which of the buy and
 * not-enough buttons is visible. Coins, the task red point and the sign button follow credit
 * events that are registered on each open.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
	public class MainPanel : AbstractPanel
	{
		[SerializeField] private Button m_BtnPlayerInfo;
		[SerializeField] private Button m_BtnDraw;
		[SerializeField] private Button m_BtnRule;
		[SerializeField] private Button m_BtnTask;
		[SerializeField] private Button m_BtnSign;
		[SerializeField] private Toggle m_ToggleSound;

		[SerializeField] private Button m_BtnShop;

		[SerializeField] private Button m_BtnBuy;
		[SerializeField] private Button m_BtnGasNotEnough;
		[SerializeField] private Button m_BtnCollection;
		[SerializeField] private Button m_BtnMine;
		
		[SerializeField] private Text m_TxtCoins;
		[SerializeField] private Text m_TxtBuyLvl;
		[SerializeField] private Text m_TxtBuyCost;

		[SerializeField] private GameObject m_ObjRedpointTask;

		/// <summary>
		/// The level whose label and cost are displayed and which OnClickBuy purchases; all of
		/// these read this one field.
		/// </summary>
		private int m_CurrentBuyLvl = 1;

		private int m_CancleID = -1;

		protected override void OnUIInit()
		{
			base.OnUIInit();

			m_BtnPlayerInfo.onClick.AddListener(OnClickPlayerInfo);
			m_BtnDraw.onClick.AddListener(OnClickDraw);
			m_BtnRule.onClick.AddListener(OnClickRule);
			m_BtnSign.onClick.AddListener(OnClickSign);
			m_BtnTask.onClick.AddListener(OnClickTask);
			m_ToggleSound.onValueChanged.AddListener(OnToggleSound);

			m_BtnShop.onClick.AddListener(OnClickShop);
			m_BtnBuy.onClick.AddListener(OnClickBuy);
			m_BtnGasNotEnough.onClick.AddListener(OnClickBuyGasNotEnough);
			m_BtnCollection.onClick.AddListener(OnClickCollection);
			m_BtnMine.onClick.AddListener(OnClickMine);

			m_CurrentBuyLvl = PlayerInfoMgr.GetCurrentID();
			// Called directly with a dummy key, because the handler ignores its arguments; this
			// fills the buy button before any gas event arrives.
			UpdateBuyBtnInfo(0);

			// The red point stays hidden until an OnCreditTaskRedPoint event delivers true.
			m_ObjRedpointTask.gameObject.SetActive(false);
		}
		
        protected override void OnPanelOpen(params object[] args)
        {
	        base.OnPanelOpen(args);

	        RegisterEvent<CreditEventID>(CreditEventID.OnCreditPtUpdate, UpdatePt);
	        RegisterEvent<CreditEventID>(CreditEventID.OnCreditTaskRedPoint, OnCreditTaskRedPoint);

	        RegisterEvent<EventID>(EventID.OnGasAdd, UpdateBuyBtnInfo);
	        RegisterEvent<EventID>(EventID.OnBuyBtnClick, OnBuyBtnClick);

	        RegisterEvent<CreditEventID>(CreditEventID.OnCreditDoSign, UpdateSign);

	        // Run once by hand after registering, so the coin text and sign button are correct
	        // before their first event fires.
	        UpdatePt(0);
	        UpdateSign(0);

	        // Only the sound flag is read, although OnToggleSound writes both flags; in Unity,
	        // assigning a different isOn value fires onValueChanged, which sets music to the same
	        // value.
	        m_ToggleSound.isOn = TMonoSingleton<AudioMgr>.S.isSoundEnable;
        }

        protected override void OnClose()
        {
	        base.OnClose();
        }
        
        private void OnClickBuyGasNotEnough()
        {
	        TMonoSingleton<UIMgr>.S.OpenTopPanel<UIID>(UIID.GetPropertyPanel, null, PropertyType.Gas, TSingleton<MergeMgr>.S.GetGasSupplyVal().ToString(),true);
        }
        
        /// <summary>
        /// The key and args are ignored. Exactly one of the buy and not-enough buttons ends up
        /// visible, chosen by whether CanBuybyGas allows the current level.
        /// </summary>
        private void UpdateBuyBtnInfo(int key, params object[] args)
        {
	        UpdateBuyButtonUI();
	        UpdateBuyButtonUIState(PlayerInfoMgr.CanBuybyGas(m_CurrentBuyLvl));
        }

        /// <summary>
        /// Re-reads the level from PlayerInfoMgr before refreshing, so the label and cost follow
        /// whatever level it reports at this moment.
        /// </summary>
        private void OnBuyBtnClick(int key, params object[] args)
        {
	        m_CurrentBuyLvl = PlayerInfoMgr.GetCurrentID();
	        UpdateBuyBtnInfo(key, args);
        }

        private void OnCreditTaskRedPoint(int key, params object[] args)
        {
	        // Events without a payload are ignored; args[0] must be a bool, or the cast throws
	        // InvalidCastException.
	        if (args != null && args.Length > 0)
            {
	            bool isRedPoint = (bool) args[0];
	            m_ObjRedpointTask.gameObject.SetActive(isRedPoint);
            }
        }

        private void UpdateBuyButtonUI()
        {
	        m_TxtBuyLvl.text = "Lv. " + m_CurrentBuyLvl;
	        // The cost shown is the integer price from the level's upgrade item data, shortened
	        // with BigToShortString.
	        m_TxtBuyCost.text = "消耗" + string.Format("{0}福气值", PlayerInfoMgr.GetUpgradeItemData(m_CurrentBuyLvl).GetIntPrice().BigToShortString());
        }

        private void UpdateBuyButtonUIState(bool canbuy)
        {
	        m_BtnGasNotEnough.gameObject.SetActive(!canbuy);
	        m_BtnBuy.gameObject.SetActive(canbuy);
        }

        private void UpdatePt(int key, params object[] args)
        {
	        m_TxtCoins.text = string.Format("金币: {0}", DataClassHandler<CreditLocalData>.data.strPt);
        }
        
        private void UpdateSign(int key, params object[] args)
        {
	        bool isExtraSign = DataClassHandler<PlayerInfoData>.data.m_IsGetExtraSignReward;
	        // The sign button hides only when the extra sign reward is taken and the daily sign is
	        // also done; for example, extra taken but daily not taken leaves it visible.
	        m_BtnSign.gameObject.SetActive(!isExtraSign || !DataClassHandler<CreditLocalData>.data.signData.isGetDaily());
        }
        
        private void OnClickPlayerInfo()
        {
	        // Clicks are ignored with no sound while GameplayMgr reports IsControl; OnClickMine
	        // opens the same panel without this check.
	        if (TMonoSingleton<GameplayMgr>.S.IsControl) return;
		    TMonoSingleton<AudioMgr>.S.PlaySound(TDConstTable.QueryString<ConstType>(ConstType.SOUND_DEFAULT_BUTTON));
			TMonoSingleton<UIMgr>.S.OpenPanel<UIID>(UIID.MyInfoPanel);
        }

        private void OnClickDraw()
        {
	        TMonoSingleton<AudioMgr>.S.PlaySound(TDConstTable.QueryString<ConstType>(ConstType.SOUND_DEFAULT_BUTTON));
	        TMonoSingleton<UIMgr>.S.OpenPanel<UIID>(UIID.DrawPanel);
        }
        
        private void OnClickRule()
        {
	        TMonoSingleton<AudioMgr>.S.PlaySound(TDConstTable.QueryString<ConstType>(ConstType.SOUND_DEFAULT_BUTTON));
	        TMonoSingleton<UIMgr>.S.OpenPanel<UIID>(UIID.RulePanel);
        }
        
        private void OnClickTask()
        {
	        TMonoSingleton<AudioMgr>.S.PlaySound(TDConstTable.QueryString<ConstType>(ConstType.SOUND_DEFAULT_BUTTON));
	        TMonoSingleton<UIMgr>.S.OpenPanel<CreditUI>(CreditUI.CreditTaskPanel);
        }
        
        private void OnClickSign()
        {
	        TMonoSingleton<AudioMgr>.S.PlaySound(TDConstTable.QueryString<ConstType>(ConstType.SOUND_DEFAULT_BUTTON));
	        TMonoSingleton<UIMgr>.S.OpenPanel<CreditUI>(CreditUI.CreditSignPanel);
        }
        
        private void OnToggleSound(bool isOn)
        {
	        // A single toggle drives both music and sound; there is no way to set them separately
	        // from this screen.
	        TMonoSingleton<AudioMgr>.S.isMusicEnable = isOn;
	        TMonoSingleton<AudioMgr>.S.isSoundEnable = isOn;
        }
        
        private void OnClickShop()
        {
	        TMonoSingleton<AudioMgr>.S.PlaySound(TDConstTable.QueryString<ConstType>(ConstType.SOUND_DEFAULT_BUTTON));
	        TMonoSingleton<UIMgr>.S.OpenPanel<UIID>(UIID.ShopPanel);
			
		}
        
        private void OnClickBuy()
        {
	        TMonoSingleton<AudioMgr>.S.PlaySound(TDConstTable.QueryString<ConstType>(ConstType.SOUND_DEFAULT_BUTTON));
        
	        // The full-container check runs before any gas is spent, so a full container only
	        // shows a floating message.
	        if (TSingleton<MergeMgr>.S.isFull)
	        {
		        Log.i("container full");
		        TSingleton<FloatMessage>.S.ShowMsg("栏位已满,请合成或回收猪猪");
		        return;
	        }
        
	        MergeItemData itemData = PlayerInfoMgr.GetUpgradeItemData(m_CurrentBuyLvl);
	        // Gas is deducted by adding the negative price. The item's handler is triggered only
	        // when AddGas returns true, so a failed deduction spawns nothing.
	        if (PlayerInfoMgr.AddGas(-itemData.GetIntPrice()))
	        {
		        itemData.GetHandler().ClickButton();
	        }
        }
		
		private void OnClickMine()
        {
	        TMonoSingleton<AudioMgr>.S.PlaySound(TDConstTable.QueryString<ConstType>(ConstType.SOUND_DEFAULT_BUTTON));
	        TMonoSingleton<UIMgr>.S.OpenPanel<UIID>(UIID.MyInfoPanel);
		}
		
		private void OnClickCollection()
        {
	        // Only plays the click sound; no panel is opened.
	        TMonoSingleton<AudioMgr>.S.PlaySound(TDConstTable.QueryString<ConstType>(ConstType.SOUND_DEFAULT_BUTTON));
        }
	}
}
