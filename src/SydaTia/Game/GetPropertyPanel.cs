/*
 * Shows a reward pop-up from positional args: it picks the icon for the reward type, formats the
 * amount, and can offer an ad that doubles the reward. While the double button is visible, the
 * close button stays locked through a countdown of m_CloseDuration seconds. Choosing double packs
 * the reward into a holder for GetPropertyMgr, then plays the ad and closes the panel. A banner ad
 * is shown on open and hidden on close or on double.
 */
using System.Collections.Generic;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// Reward pop-up. Args: [0] type name, [1] amount text, [2] bool to show the double button, [3]
    /// mission id, [4] double record id, [5] icon sprite name (Item only).
    /// </summary>
    public class GetPropertyPanel:AbstractAnimPanel
    {
        [SerializeField]private Image[] m_ImgIcons;
        [SerializeField]private Button m_BtnDouble;
        [SerializeField]private Text m_TxtMainValue;
        [SerializeField]private Text m_TxtFormula;
        [SerializeField]private Text m_TxtBtnWord;
        [SerializeField]private Text m_TxtClose;
        [SerializeField]private Button m_BtnClose;
        [SerializeField]private AdMixViewView m_AdView;

        private PropertyType m_Type;
        private BigInteger m_Reward;
        private string m_IconName;
        private string m_MissionId, m_DoubleId;
        private int m_CloseTimer= -1;
        private int m_CloseDuration = 3;
        private Dictionary<int, string> m_MainWords;
        private Dictionary<int, string> m_BtnWords;
        
        
        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnClose.onClick.AddListener(OnClickClose);
            m_BtnDouble.onClick.AddListener(OnClickDouble);
            // Keys match the int value of PropertyType and select the message template. Types
            // without a key show the bare amount.
            m_MainWords = new Dictionary<int, string>();
            m_MainWords.Add(0, "恭喜升级!获得<color=#E65D27FF>{0}</color>金币");
            m_MainWords.Add(1, "恭喜获得奖励<color=#E65D27FF>{0}</color>金币");
            m_MainWords.Add(2, "看视频+<color=#E65D27FF>{0}</color>福气值");
            m_BtnWords = new Dictionary<int, string>();
            m_BtnWords.Add(0, "看视频金币X2");
            m_BtnWords.Add(1, "看视频金币X2");
            m_BtnWords.Add(2, "看视频领取福气值");
            m_AdView.BindAdInterface("MainMixView");
            // Hides the conversion formula at init in control mode, and DealWithArgs applies the
            // same check again each time the panel opens.
            if (GameplayMgr.S.IsControl)
            {
                m_TxtFormula.gameObject.SetActive(false);
            }
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
            RegisterEvent(CreditEventID.OnCreditPtUpdate,UpdateFormula);
            // The banner's offset from the bottom is the absolute anchored y of the ad view.
            int bannerHei = (int) Mathf.Abs(m_AdView.GetComponent<RectTransform>().anchoredPosition.y);
            m_AdView.ShowAd(0,bannerHei,TaurusXAdSdk.Api.AdPosition.Bottom);
            m_BtnDouble.gameObject.SetActive(false);
            // The double button and the optional ids are reset on each opening so values from a
            // previous reward do not carry over.
            m_IconName =  m_MissionId = m_DoubleId = null;
            DealWithArgs(args);
        }

        void DealWithArgs(params object[] args)
        {
            // With fewer than two args the panel gets no reward data, but the close button is
            // still set up further down.
            if (args!=null&&args.Length>1)
            {
                // args[0] must parse to a PropertyType name. Its int value also picks the icon, so
                // the order of the icons must follow the enum.
                m_Type = args[0].ToString().GetStringEnum<PropertyType>();
                DataAnalysisMgr.S.CustomEvent("GetProperty",m_Type.ToString());
                int index = (int) m_Type;
                for (int i = 0; i < m_ImgIcons.Length;i++)
                {
                    m_ImgIcons[i].gameObject.SetActive(i==index);
                }

                
                // The amount arrives as text and is parsed into a BigInteger, so values larger
                // than a long still display.
                m_Reward = new BigInteger(args[1].ToString());
                string str = m_Reward.BigToShortString("",BigIntToShortHelper.ShortType.ShortLine);
                m_TxtMainValue.text = m_MainWords.ContainsKey(index)?string.Format(m_MainWords[index],str):str;
                if (m_BtnWords.ContainsKey(index))
                {
                    m_TxtBtnWord.text = m_BtnWords[index];
                }

                if (m_Type!=PropertyType.Gas)
                {
                    m_TxtFormula.gameObject.SetActive(!GameplayMgr.S.IsControl);
                    UpdateFormula(0);
                }
                else
                {
                    m_TxtFormula.gameObject.SetActive(false);
                }
                
                if (args.Length>2)
                {
                    // args[2] is cast directly, so it must be a boxed bool.
                    bool isOpen = (bool)args[2];
                    m_BtnDouble.gameObject.SetActive(isOpen);
                }

                // The mission id and record id are read only together, and only when at least five
                // args are passed.
                if (args.Length>4)
                {
                    m_MissionId = args[3].ToString();// 任务id
                    m_DoubleId = args[4].ToString(); // 记录双倍Id
                }

                if (args.Length>5)
                {
                    // Only Item rewards take a custom sprite, which is then resized to its native
                    // size.
                    switch (m_Type)
                    {
                        case PropertyType.Item:
                            m_IconName = args[5].ToString(); // 物体道具，精灵名
                            m_ImgIcons[index].sprite= FindSprite(m_IconName);
                            m_ImgIcons[index].SetNativeSize();
                            break;
                    }
                    
                }
            }

            // Close is locked exactly while the double button is showing, which forces a countdown
            // before the pop-up can be dismissed.
            m_BtnClose.interactable = !m_BtnDouble.gameObject.activeSelf;
            if (!m_BtnClose.interactable)
            {
                // Any earlier countdown is cancelled first, and the label starts at the full
                // duration.
                if (m_CloseTimer > 0)
                {
                    Timer.S.Cancel(m_CloseTimer);
                    m_CloseTimer = -1;
                }
                m_CloseTimer= Timer.S.Post2Really(OnCloseTick, 1f, m_CloseDuration);
                m_TxtClose.text = m_CloseDuration.ToString();
            }
            else
            {
                m_TxtClose.text ="X";
            }
        }

        protected override void OnClose()
        {
            base.OnClose();
            // Cancelling here stops a pending countdown from updating the panel after it has
            // closed.
            if (m_CloseTimer > 0)
            {
                Timer.S.Cancel(m_CloseTimer);
                m_CloseTimer = -1;
            }
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }

        #region Event Handlers

        void OnClickClose()
        {
            HideSelfWithAnim();
            m_AdView.HideAd();
        }

        void OnClickDouble()
        {
            m_AdView.HideAd();
            // The holder is set before the ad starts so the ad's callback has the reward data to
            // grant.
            GetPropertyMgr.S.SetHolder(SetPropertyHolder());
            GameExtensions.PlayAd("DoubleProperty_"+m_Type.ToString(), GetPropertyMgr.S.OnPropertyAdFinishSuccess, "Reward0");
            // Closes at once without the hide animation, and the ad callback handles the reward
            // from here.
            CloseSelfPanel();
        }

        IGetPropertyHolder SetPropertyHolder(){
            // Gas carries only the amount. Coin and Item also pass the mission and record ids, and
            // Item adds its icon name. Any other type gives null.
            switch(m_Type){
                case PropertyType.Coin:
                    return new GetCoinPropertyHolder(){reward=m_Reward,missionId=m_MissionId,recordId=m_DoubleId};
                case PropertyType.Item:
                    return new GetItemPropertyHolder(){reward=m_Reward,missionId=m_MissionId,recordId=m_DoubleId, icon=m_IconName};
                case PropertyType.Gas:
                    return new GetGasPropertyHolder(){reward=m_Reward};
                default:
                    return null;
            }
        }

        void OnCloseTick(int count)
        {
            // With m_CloseDuration 3, a count of 1 shows 2, a count of 2 shows 1, and a count of 3
            // or more shows X and unlocks close.
            int timeLeft = Mathf.Max(0, m_CloseDuration - count);
            if (timeLeft <= 0)
            {
                m_TxtClose.text = "X";
                m_BtnClose.interactable = true;
                Timer.S.Cancel(m_CloseTimer);
                m_CloseTimer = -1;
            }
            else
            {
                m_TxtClose.text = timeLeft.ToString();
            }
        }

        void UpdateFormula(int key,params object[] args)
        {
            // Skipped while the formula is hidden, so credit events do not overwrite a hidden
            // label.
            if (m_TxtFormula.gameObject.activeSelf)
            {
                // The yuan value is strPt divided by today's ratio, shown to two decimals. For
                // example, strPt "500" with a ratio of 100 shows 5.00.
                m_TxtFormula.text = string.Format("{0} ≈ {1:N2}元",DataClassHandler<CreditLocalData>.data.GetPts().BigToShortString("",BigIntToShortHelper.ShortType.ShortLine),float.Parse(DataClassHandler<CreditLocalData>.data.strPt)/ DataClassHandler<CreditLocalData>.data.withdrawData.todayRatio);
            }
        }
        #endregion

        public override BackKeyCodeResult OnBackKeyDown()
        {
            // Back is swallowed without closing, so the pop-up can only be dismissed with its
            // buttons.
            return BackKeyCodeResult.PROCESS_AND_BLOCK;
        }
    }
}
