/*
 * Shows the player's own invitation code, the number of people invited and the reward earned, with
 * buttons to copy the code or a fixed link and to share. Opening registers for the invite-info
 * event and asks the server for the record. The count and reward texts are filled when that event
 * arrives with the count as its first argument. Closing sends the settings-back event.
 */
using DG.Tweening;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    public class CreditInvitationPanel : AbstractPanel
    {
        [SerializeField] private Text m_TxtStatus;
        [SerializeField] private Text m_TxtReward;
        [SerializeField] private Text m_TxtCode;
        [SerializeField] private Text m_TxtLink;
        [SerializeField] private Button m_BtnCopyCode;
        [SerializeField] private Button m_BtnCopyLink;
        [SerializeField] private Button m_BtnShare;
        [SerializeField] private Button m_BtnBack;

        /// <summary>
        /// Last invite count received; reset to 0 on every open.
        /// </summary>
        private int m_Count;
        protected override void OnUIInit()
        {
            m_BtnCopyCode.onClick.AddListener(OnClickCopyCode);
            m_BtnCopyLink.onClick.AddListener(OnClickCopyLink);
            m_BtnShare.onClick.AddListener(OnClickShare);
            m_BtnBack.onClick.AddListener(OnClickBack);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            this.RegisterEvent(CreditEventID.OnCreditInviteInfoFetched, OnCreditInviteInfoFetched);
            TSingleton<CreditServerMgr>.S.GetInviteRecord();
            m_Count = 0;
            m_TxtCode.text = string.Format("我的邀请码 :      {0}", DataClassHandler<CreditLocalData>.data.inviteCode);
            // Called with no arguments, so the status and reward texts stay unchanged until the
            // event supplies a count.
            OnCreditInviteInfoFetched(0);
        }

        protected override void OnClose()
        {
            base.OnClose();
            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditSettingBack);
        }

        void OnClickCopyLink()
        {
            AudioMgr.S.PlaySound(TDConstTable.QueryString(ConstType.SOUND_DEFAULT_BUTTON));
            UniClipboard.SetText("https://ad.toutiao.com/advertiser_package/dl/YOUR_PACKAGE_ID");
        }

        void OnClickCopyCode()
        {
            AudioMgr.S.PlaySound(TDConstTable.QueryString(ConstType.SOUND_DEFAULT_BUTTON));
            UniClipboard.SetText(DataClassHandler<CreditLocalData>.data.inviteCode);
        }

        void OnClickBack()
        {
            CloseSelfPanel();
        }

        void OnCreditInviteInfoFetched(int key, params object[] args)
        {
            if (args != null && args.Length > 0)
            {
                // The count arrives as text in the first argument: "3" shows 3 invited and a
                // reward of 3 × 2000 = 6000.
                m_Count = int.Parse(args[0].ToString());
                m_TxtStatus.text = string.Format("已邀请人数 : {0}人", m_Count);
                m_TxtReward.text = string.Format("获得奖励 : {0}", m_Count * 2000);
            }
        }

        void OnClickShare()
        {
            // Sharing itself is handled by CreditMgr.
            TMonoSingleton<CreditMgr>.S.DoShare();
        }

        public override BackKeyCodeResult OnBackKeyDown()
        {
            OnClickBack();
            return BackKeyCodeResult.PROCESS_AND_BLOCK;
        }
    }
}
