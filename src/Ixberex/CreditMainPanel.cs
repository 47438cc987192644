/*
 * Serves as the credit hub screen. It shows the player's point string and nickname from the shared
 * CreditLocalData, and routes each button to another credit panel, a share action or a rewarded
 * bonus ad. Button listeners are wired once in OnUIInit, while event subscriptions and the first
 * fill of both texts happen on every open. A bonus ad leads to the local bonus and a daily
 * video-reward mission submit only when it reports both a successful show and a granted reward.
 */
using DG.Tweening;
using SydaTia.Game;
using Ixberex;
using TaurusXAdSdk.Api;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    public class CreditMainPanel : AbstractPanel
    {
        [SerializeField] private Image m_ImgPortrait;
        [SerializeField] private Text m_TxtName;
        [SerializeField] private Text m_TxtTokens;
        [SerializeField] private Button m_BtnWithdraw;
        [SerializeField] private Button m_BtnWheel;
        [SerializeField] private Button m_BtnJackpot;
        [SerializeField] private Button m_BtnMoreAd;
        [SerializeField] private Button m_BtnShare;
        [SerializeField] private Button m_BtnAchieve;
        [SerializeField] private Button m_BtnReport;
        [SerializeField] private Button m_BtnBack;

        protected override void OnUIInit()
        {
            m_BtnWithdraw.onClick.AddListener(OnClickWithDraw);
            m_BtnWheel.onClick.AddListener(OnClickWheel);
            m_BtnJackpot.onClick.AddListener(OnClickJackpot);
            m_BtnMoreAd.onClick.AddListener(OnClickMoreAd);
            m_BtnShare.onClick.AddListener(OnClickShare);
            m_BtnAchieve.onClick.AddListener(OnClickAchievement);
            m_BtnReport.onClick.AddListener(OnClickReport);
            m_BtnBack.onClick.AddListener(OnClickBack);
            // The report button is wired above but hidden here, so the record panel is reachable
            // from this screen only if something re-activates the button.
            m_BtnReport.gameObject.SetActive(false);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            // Registering on each open keeps the token and name texts in step with later updates.
            // The two direct calls with key 0 fill the texts right away, so the panel does not
            // wait for the first event.
            this.RegisterEvent(CreditEventID.OnCreditPtUpdate, OnTokenUpdate);
            this.RegisterEvent(CreditEventID.OnCreditUserInfoFetched, OnUserInfoUpdate);
            OnTokenUpdate(0);
            OnUserInfoUpdate(0);
        }

        protected override void OnClose()
        {
            base.OnClose();
        }
        #region event method
        private void OnTokenUpdate(int key, params object[] args)
        {
            // Shows the preformatted point string as it is; no number formatting happens here.
            m_TxtTokens.text = $"{DataClassHandler<CreditLocalData>.data.strPt}";
        }

        private void OnUserInfoUpdate(int key, params object[] args)
        {
            string name = $"{DataClassHandler<CreditLocalData>.data.nickname}";
            // Every occurrence of the guest label in the nickname is replaced with the user label
            // before display; a nickname without that label passes through unchanged.
            m_TxtName.text = name.Replace("游客", "用户");
        }
        #endregion
        #region button method
        private void OnClickWithDraw()
        {
            TMonoSingleton<UIMgr>.S.OpenTopPanel(CreditUI.CreditWithdrawPanel);
        }
        private void OnClickWheel()
        {
            TMonoSingleton<UIMgr>.S.OpenTopPanel(CreditUI.CreditWheelPanel);
        }
        private void OnClickJackpot()
        {
            TMonoSingleton<UIMgr>.S.OpenTopPanel(CreditUI.CreditJackpotPanel);
        }
        private void OnClickMoreAd()
        {
            // The bonus ad is offered only while today's bonusCount is below the daily limit; at the
            // limit the player gets the come-back-tomorrow message instead.
            if (DataClassHandler<CreditLocalData>.data.bonusCount < TDCreditConstTable.GetKeyInt("DAILY_BONUS_AD_LIMIT"))
            {
                // Force-shows a rewarded ad on the "MainReward" placement. The outcome does not
                // come back as a return value; it arrives later through OnAdFinishedEvent.
                AdDisplayer.Builder().SetOnAdShowResultCallback(OnAdFinishedEvent).SetForceShow(true).SetPlacementID("MainReward").Show("CreditBonusReward");
            }
            else
            {
                FloatMessage.S.ShowMsg(TDCreditLanguageTable.GetFormat("WarningTomorrow"));
            }
        }

        private void OnClickShare()
        {
            CreditMgr.S.DoShare();
        }
        private void OnClickAchievement()
        {
            TMonoSingleton<UIMgr>.S.OpenTopPanel(CreditUI.CreditAchievementPanel);
        }
        private void OnClickBack()
        {
            CloseSelfPanel();
        }
        private void OnClickReport()
        {
            TMonoSingleton<UIMgr>.S.OpenTopPanel(CreditUI.CreditPopRecordPanel);
        }
        #endregion

        private void OnAdFinishedEvent(bool isShowSuccess, bool isRewardSuccess, bool isClickAd, string rewardID)
        {
            // Both flags must be true. An ad that was shown or clicked but gave no reward grants
            // nothing and submits no mission.
            if (isShowSuccess && isRewardSuccess)
            {
                DataClassHandler<CreditLocalData>.data.DoAdBonus();
                CreditServerMgr.S.MissionSubmit("daily_videoreward");
            }
        }

    }
}
