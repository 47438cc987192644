/*
 * Runs the daily jackpot screen: a displayed participant count and prize pool, an attend button
 * gated by a rewarded ad, a rule popup and a list of daily task rows. Opening first runs
 * CheckAttended, then derives participants from the time of day, sets the visible state from
 * taskData.isJoined and builds the rows. The task-checked event refreshes the rows, and closing
 * destroys them. A successful ad starts the tasks and switches the panel to the joined state
 * without reopening it.
 */
using System.Collections.Generic;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    public class CreditJackpotPanel : AbstractPanel
    {
        [SerializeField] private Text m_TxtTime;
        [SerializeField] private Text m_TxtPrizeTokens;
        [SerializeField] private Text m_TxtAttenders;
        [SerializeField] private Text m_TxtWarning;
        [SerializeField] private Button m_BtnRule;
        [SerializeField] private Button m_BtnAttend;
        [SerializeField] private GameObject m_ObjAttended;
        [SerializeField] private Button m_BtnBack;
        
        [SerializeField] private CreditTaskItemBase m_ItemBase;
        [SerializeField] private ScrollRect m_Scroll;

        List<GameObject>m_ObjItems = new List<GameObject>();
        
        protected override void OnUIInit()
        {
            m_BtnRule.onClick.AddListener(OnClickRule);
            m_BtnAttend.onClick.AddListener(OnClickAttend);
            m_BtnBack.onClick.AddListener(OnClickBack);
            // Default state before the first open; OnPanelOpen resets it from isJoined.
            m_BtnAttend.gameObject.SetActive(true);
            m_ObjAttended.SetActive(false);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            // Called before isJoined is read below, so any change it makes to the joined state is
            // reflected in the buttons.
            TSingleton<CreditTaskMgr>.S.CheckAttended();

            int participatesNum = CalcParticipators();
            // The pool is 30 per participant: 1350 participants show 40500.
            m_TxtPrizeTokens.text = (participatesNum * 30).ToString();
            m_TxtAttenders.text = string.Format("{0}{1}", 
                TDCreditLanguageTable.GetFormat("divide_participants"),
                participatesNum);
            // ToShortDateString formats the date in the current culture.
            m_TxtTime.text = System.DateTime.Today.ToShortDateString();
            // The attend button and the warning show only while not joined; the attended marker
            // shows only once joined.
            m_BtnAttend.gameObject.SetActive(!DataClassHandler<CreditLocalData>.data.taskData.isJoined);
            m_ObjAttended.SetActive(DataClassHandler<CreditLocalData>.data.taskData.isJoined);
            m_TxtWarning.gameObject.SetActive(!DataClassHandler<CreditLocalData>.data.taskData.isJoined);
            InitItems();
            // Registered after the rows exist, so a refresh always has rows to update.
            this.RegisterEvent(CreditEventID.OnCreditTaskChecked, UpdateItems);
        }

        protected override void OnClose()
        {
            base.OnClose();
            m_ObjItems.ForEach(p => Destroy(p));
            m_ObjItems.Clear();
        }

        /// <summary>
        /// Builds one row per daily task from the template, shown while cloning and hidden after.
        /// The rows are destroyed on close and rebuilt on the next open.
        /// </summary>
        void InitItems()
        {
            int index = 0;
            m_ItemBase.gameObject.SetActive(true);
            foreach (var item in DataClassHandler<CreditLocalData>.data.taskData.GetDailyMap().Values)
            {
                GameObject obj = GameObject.Instantiate(m_ItemBase.gameObject);
                obj.transform.parent = m_Scroll.content;
                obj.transform.ResetTrans();
				m_ObjItems.Add(obj);
                obj.GetComponent<CreditTaskItemBase>().UpdateItem(this, item, index);
                index++;
            }

            m_ItemBase.gameObject.SetActive(false);
        }
        void UpdateItems(int key, params object[] args)
        {
            for (int i = 0; i < m_ObjItems.Count; i++)	
            {
                // Index-only refresh; rows keep the order in which InitItems created them.
                m_ObjItems[i].GetComponent<CreditTaskItemBase>().UpdateItem(this, i);
            }
        }

        /// <summary>
        /// Multiplies the minutes since midnight by a factor from RandomHelper.Range(10, 20) and
        /// passes the result to SetMaxAttenderNum. The returned value is whatever
        /// taskData.attenderNum then holds. For example, at 01:30 there are 90 minutes, and a
        /// factor of 15 passes 1350. Because the factor is random, each open can pass a different
        /// value.
        /// </summary>
        public int CalcParticipators()
        {
            System.TimeSpan passTime = System.DateTime.Now - System.DateTime.Today;
            DataClassHandler<CreditLocalData>.data.taskData.SetMaxAttenderNum((int)(passTime.TotalMinutes * RandomHelper.Range(10, 20)));
            return DataClassHandler<CreditLocalData>.data.taskData.attenderNum;
        }

        void OnClickAttend()
        {
            // Shows a forced rewarded ad on the "MainReward" placement; the result comes back
            // through OnAdFinishedEvent.
            AdDisplayer.Builder().SetOnAdShowResultCallback(OnAdFinishedEvent).SetForceShow(true).SetPlacementID("MainReward").Show("CreditJackpotReward");
        }

        void OnAdFinishedEvent(bool isShowSuccess, bool isRewardSuccess, bool isClickAd, string rewardID)
        {
            // Both the show and the reward must succeed; otherwise nothing changes.
            if (isShowSuccess && isRewardSuccess)
            {
                TMonoSingleton<UIMgr>.S.OpenTopPanel(CreditUI.CreditCommonPopPanel, null, TDCreditLanguageTable.GetFormat("divide_join_succ"));
                DataClassHandler<CreditLocalData>.data.taskData.StartTasks();
                // Visibility is read again from isJoined after StartTasks, so the panel updates
                // without reopening.
                m_BtnAttend.gameObject.SetActive(!DataClassHandler<CreditLocalData>.data.taskData.isJoined);
                m_ObjAttended.SetActive(DataClassHandler<CreditLocalData>.data.taskData.isJoined);
                m_TxtWarning.gameObject.SetActive(!DataClassHandler<CreditLocalData>.data.taskData.isJoined);
            }
        }

        void OnClickBack()
        {
            CloseSelfPanel();
        }

        void OnClickRule()
        {
            TMonoSingleton<UIMgr>.S.OpenTopPanel(CreditUI.CreditJackpotRulePanel);
        }
    }
}
