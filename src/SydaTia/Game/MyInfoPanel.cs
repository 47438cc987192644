/*
 * Runs the player profile screen. It shows coins, those coins divided by today's withdraw ratio,
 * the nickname, the invite code, and an embedded mixed ad view. The ad view is bound to the
 * m_MixViewName placement at init and shown on open. It is shown again when OnCreditSettingBack
 * arrives, which SettingPanel sends when it closes. Every button that opens another panel or
 * closes this one hides the ad first. The text refreshes on point-update and user-info events
 * registered on each open, and the back key behaves like the back button.
 */
using Ixberex;
using Ixberex.Extension;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class MyInfoPanel : AbstractPanel
    {
        [SerializeField] private Text m_TxtCoins;
		[SerializeField] private Text m_TxtCredits;
        [SerializeField] private Text m_TxtName;
        [SerializeField] private Image m_ImgPortrait;
        [SerializeField] private Button m_BtnBack;
        [SerializeField] private Button m_BtnWithdraw;
        [SerializeField] private Button m_BtnWithdraw1;
        [SerializeField] private Button m_BtnShare;
        [SerializeField] private Button m_BtnSetting;
        [SerializeField] private Text m_TxtInviteCode;
        [SerializeField] private Button m_BtnCopy;
        [SerializeField] private Button m_BtnGetInvite;
        [SerializeField] private AdMixViewView m_AdView;

        /// <summary>
        /// The same placement ID binds the view and looks up its interface in AdsMgr, so both uses
        /// must stay identical.
        /// </summary>
        private string m_MixViewName = "InfoMixView";
        
        protected override void OnUIInit()
	    {
	        base.OnUIInit();
	        m_BtnWithdraw.onClick.AddListener(OnClickWithdraw);
	        m_BtnWithdraw1.onClick.AddListener(OnClickWithdraw);
	        m_BtnBack.onClick.AddListener(OnClickClose);
	        m_BtnShare.onClick.AddListener(OnClickShare);
	        m_BtnSetting.onClick.AddListener(OnClickSettings);
	        m_BtnCopy.onClick.AddListener(OnClickCopy);
	        m_BtnGetInvite.onClick.AddListener(OnClickGetInvite);
	        
	        m_AdView.BindAdInterface(m_MixViewName);
	    }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);

            RegisterEvent<CreditEventID>(CreditEventID.OnCreditPtUpdate, OnTokenUpdate);
            RegisterEvent<CreditEventID>(CreditEventID.OnCreditSettingBack, ShowAd);
            RegisterEvent<CreditEventID>(CreditEventID.OnCreditUserInfoFetched, OnUserInfoUpdate);

            OnTokenUpdate(0);
            OnUserInfoUpdate(0);
            
            ShowAd(0);
        }
        
        private void ShowAd(int key, params object[] args)
        {
	        // The vertical position is the absolute value of the view's anchored y, truncated to
	        // int.
	        int showY = Mathf.Abs((int)m_AdView.GetComponent<RectTransform>().anchoredPosition.y);
	        // With a mixed ad interface, the ad is centred horizontally; for example, a screen
	        // width of 1080 and an ad width of 900 give x = 90. Otherwise x is 5% of the screen
	        // width, which is 54 on a 1080-wide screen.
	        if (TSingleton<AdsMgr>.S.GetAdInterfaceByPlacementID(m_MixViewName) is AdMixAdInterface interfaceImp)
		        m_AdView.ShowAd((int)((Screen.width - interfaceImp.width) / 2f), showY);
	        else
		        m_AdView.ShowAd((int)(Screen.width * 0.1f / 2), showY);
        }

        protected override void OnClose()
        {
            base.OnClose();
        }
        
        private void OnClickWithdraw()
        {
	        TMonoSingleton<AudioMgr>.S.PlaySound(TDConstTable.QueryString<ConstType>(ConstType.SOUND_DEFAULT_BUTTON));
	        
	        // The ad is hidden before leaving; of the target panels shown here, only the settings
	        // panel triggers a re-show on its close event.
	        m_AdView.HideAd();
	        TMonoSingleton<UIMgr>.S.OpenPanel<CreditUI>(CreditUI.CreditWithdrawPanel);
        }

	    private void OnClickClose()
	    {
		    TMonoSingleton<AudioMgr>.S.PlaySound(TDConstTable.QueryString<ConstType>(ConstType.SOUND_DEFAULT_BUTTON));
		    
		    m_AdView.HideAd();
		    CloseSelfPanel();
	    }

        private void OnTokenUpdate(int key, params object[] args)
        {
	        m_TxtCoins.text = $"{DataClassHandler<CreditLocalData>.data.strPt}";
	        // The point string is parsed as a float, divided by todayRatio and formatted with two
	        // decimals; for example, "1500" with a ratio of 100 shows "15.00". float.Parse throws
	        // if strPt is not numeric.
	        m_TxtCredits.text = $"{(float.Parse(DataClassHandler<CreditLocalData>.data.strPt) / DataClassHandler<CreditLocalData>.data.withdrawData.todayRatio):N2}";
        }
        
        private void OnUserInfoUpdate(int key, params object[] args)
        {
	        var str = $"{DataClassHandler<CreditLocalData>.data.nickname}";
	        // One fixed word in the nickname is replaced with another before display; the stored
	        // nickname is left unchanged.
	        m_TxtName.text = str.Replace("游客", "用户");
	        // The invite-code label is shown only when a non-empty code exists, so a null or empty
	        // code hides it.
	        if (!string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.inviteCode))
	        {
		        m_TxtInviteCode.gameObject.SetActive(true);
		        m_TxtInviteCode.text = $"邀请码:{DataClassHandler<CreditLocalData>.data.inviteCode}";
	        }
	        else
	        {
		        m_TxtInviteCode.gameObject.SetActive(false);
	        }
        }
        
        private void OnClickShare()
        {
	        TMonoSingleton<AudioMgr>.S.PlaySound(TDConstTable.QueryString<ConstType>(ConstType.SOUND_DEFAULT_BUTTON));
	        
	        m_AdView.HideAd();
	        TMonoSingleton<UIMgr>.S.OpenPanel<CreditUI>(CreditUI.CreditInvitationPanel);
        }
        
        private void OnClickSettings()
        {
	        TMonoSingleton<AudioMgr>.S.PlaySound(TDConstTable.QueryString<ConstType>(ConstType.SOUND_DEFAULT_BUTTON));
	        
	        m_AdView.HideAd();
	        TMonoSingleton<UIMgr>.S.OpenPanel<UIID>(UIID.SettingPanel);
        }
        
        private void OnClickCopy()
        {
	        TMonoSingleton<AudioMgr>.S.PlaySound(TDConstTable.QueryString<ConstType>(ConstType.SOUND_DEFAULT_BUTTON));
	        
	        // Copies the raw code without the label prefix used in m_TxtInviteCode.
	        UniClipboard.SetText(DataClassHandler<CreditLocalData>.data.inviteCode);
        }

        private void OnClickGetInvite()
        {
	        TMonoSingleton<AudioMgr>.S.PlaySound(TDConstTable.QueryString<ConstType>(ConstType.SOUND_DEFAULT_BUTTON));
	        
	        m_AdView.HideAd();
	        TMonoSingleton<UIMgr>.S.OpenPanel<CreditUI>(CreditUI.CreditGetInvitationPanel);
        }

        /// <summary>
        /// Closes through the same path as the back button, so the ad is hidden too, then returns
        /// PROCESS_AND_BLOCK.
        /// </summary>
        public override BackKeyCodeResult OnBackKeyDown()
        {
            OnClickClose();
            return BackKeyCodeResult.PROCESS_AND_BLOCK;
        }
    }
}
