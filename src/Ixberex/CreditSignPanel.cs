/*
 * Runs the daily sign-in dialog. On open it clears the task red point, subscribes to sign-check
 * results, fills the sign items and shows a bottom mixed ad at the view's own vertical offset. A
 * sign-check event sets m_SignId and the button state. Pressing the button then grants the first
 * daily reward directly, or grants it after a rewarded ad once the daily one is taken. m_SignId is
 * reset to -1 on open and after each grant, so the button does nothing until a new check arrives.
 */
using SydaTia.Game;
using Ixberex;
using TaurusXAdSdk.Api;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    public class CreditSignPanel : AbstractAnimPanel
    {

        [SerializeField] private Button m_BtnClose;
        [SerializeField] private Button m_BtnSign;
        [SerializeField] private Text m_TxtBtnName;
        [SerializeField] private CreditSignContainer m_SignContainer;
        [SerializeField] private AdMixViewView m_AdView;
        private int m_SignId = -1;
        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnClose.onClick.AddListener(OnClickClose);
            m_BtnSign.onClick.AddListener(OnClickSign);
            m_AdView.BindAdInterface("MainMixView");
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            OpenDependPanel(EngineUI.MaskPanel);
            m_SignId = -1;
            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditTaskRedPoint, false);
            this.RegisterEvent(CreditEventID.OnCreditSignChecked, UpdateButton);
            m_SignContainer.InitItems(this);

            // The ad offset is the absolute y of the view's anchored position; for example, -180
            // becomes an offset of 180 from the bottom.
            int offset = Mathf.Abs((int)m_AdView.GetComponent<RectTransform>().anchoredPosition.y);
            m_AdView.ShowAd(0, offset,AdPosition.Bottom);
        }

        protected override void OnClose()
        {
            base.OnClose();
            m_AdView.HideAd();
        }

        private void OnClickClose()
        {
            CloseSelfPanel();
        }

        private void OnClickSign()
        {
            if (m_SignId >= 0)
            {
                Log.e("m_SignId  =" + m_SignId);
                if (!DataClassHandler<CreditLocalData>.data.signData.isGetDaily()) //当天首次签到奖励
                {
                    GiveReward();
                }
                else
                {
                    SydaTia.Game.GameExtensions.PlayAd("extra_sign_reward", (click) =>
                    {
                        GiveReward();
                    }, "Reward0");
                }
            }
        }
        private void GiveReward() 
        {
            // The mission id is "sign_" followed by signData.signId + 1, so signId 2 submits
            // "sign_3". The analytics event uses this panel's m_SignId + 1 instead.
            TSingleton<CreditServerMgr>.S.MissionSubmit(string.Format("{0}{1}", "sign_", DataClassHandler<CreditLocalData>.data.signData.signId + 1));
            TMonoSingleton<DataAnalysisMgr>.S.SatoriEvt_CheckIn((m_SignId + 1).ToString());
            m_SignId = -1;
        }

        private void UpdateButton(int key,params object[] args)
        {
            if (args != null && args.Length > 0) 
            {
                bool hasVideoReward = (bool)args[0];
                bool isClaimed = DataClassHandler<PlayerInfoData>.data.m_IsGetExtraSignReward;
                // The button stays usable while a video reward is pending or the extra reward is
                // unclaimed. The label switches to the extra-sign text only when there is no video
                // reward and nothing has been claimed.
                m_BtnSign.interactable = hasVideoReward || !isClaimed;
                m_TxtBtnName.text = !hasVideoReward && !isClaimed ? "额外再签" : "奖励";
                m_SignId = int.Parse(args[1].ToString());
                // Without a video reward, the index from the second argument is shifted down by
                // one; for example, 3 becomes 2.
                m_SignId = hasVideoReward ? m_SignId :  m_SignId - 1;
            }
        }

        public override BackKeyCodeResult OnBackKeyDown()
        {
            CloseSelfPanel();
            return BackKeyCodeResult.PROCESS_AND_BLOCK;
        }
    }
}
