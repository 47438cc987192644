/*
 * Sets up and runs the credit feature from a single scene object. Loading code appends the credit
 * table definitions with CombineMetaData and calls OnTableLoaded once they are loaded;
 * RegisterPanels registers the shared panels and then the set for the chosen style. Init resets
 * daily data on a new day, starts the server, task, wheel and remote-config managers, subscribes
 * to two credit events and requests user info. When that info arrives, OnUserInfoFetched asks the
 * server for missions, global completions and withdraw info, so a user fetch always refreshes
 * those three. Local credit data is saved whenever focus changes and on quit.
 */
using SydaTia.Game;
using UnityEngine;

namespace Ixberex
{
    public class CreditMgr : TMonoSingleton<CreditMgr>
    {
        private CreditLocalInfoMgr m_LocalInfo;

        /// <summary>
        /// The three share fields start empty, so DoShare sends empty strings until SetShareSlogan
        /// has been called.
        /// </summary>
        private string m_ShareTitle = "";
        private string m_ShareDesc = "";
        private string m_ShareUrl = "";
        public enum CreditStyleType
        {
            Red,
            Blue
        }

        /// <summary>
        /// Set to Blue in OnSingletonInit and read only by RegisterPanels, which therefore picks
        /// the Blue panel set unless this changes before registration.
        /// </summary>
        private CreditStyleType m_StyleType;
        public override void OnSingletonInit()
        {
            m_StyleType = CreditStyleType.Blue;
        }

        public void InitInfo()
        {
            m_LocalInfo = new CreditLocalInfoMgr();
        }
        public void Init()
        {
            // The daily reset runs before the sub-managers start, so CreditTaskMgr.Init calls
            // StartTasks on data that has already been reset for the new day.
            if (CustomExtensions.CheckIsNewDay("Creditest_StartDate") > 0)
            {
                DataClassHandler<CreditLocalData>.data.ResetDailyParams();
            }

            // CreditServerMgr.Init must run before InitUserInfo further down, because it creates
            // the HTTP handler and reads the device id that the requests depend on.
            TSingleton<CreditServerMgr>.S.Init();
            TSingleton<CreditTaskMgr>.S.Init();
            TSingleton<CreditWheelMgr>.S.Init();
            TSingleton<CreditRemoteConfMgr>.S.Init();

            Log.i("CreditMgr inited");

            // A task reward claim reaches the server through OnCreditTaskRewardGet, which forwards
            // the mission id to MissionSubmit.
            TSingleton<EventSystem>.S.Register<CreditEventID>(CreditEventID.OnCreditTaskRewardGet, OnCreditTaskRewardGet);

            // The handler is registered before InitUserInfo starts the request, so the
            // fetched-info event has a listener whenever the reply arrives.
            TSingleton<EventSystem>.S.Register<CreditEventID>(CreditEventID.OnCreditUserInfoFetched, OnUserInfoFetched);
            TSingleton<CreditServerMgr>.S.InitUserInfo();

            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditTaskTrigger,CreditTaskType.CheckSign);
        }

        /// <summary>
        /// Runs on every OnCreditUserInfoFetched event, which CreditServerMgr sends after guest
        /// registration, an info fetch or a WeChat bind, so each of these refreshes missions,
        /// global completion records and withdraw info.
        /// </summary>
        private void OnUserInfoFetched(int key, object[] args)
        {
            TSingleton<CreditServerMgr>.S.GetMissionInfo();
            TSingleton<CreditServerMgr>.S.QueryGlobalMissionCompletion();
            TSingleton<CreditServerMgr>.S.GetWithdrawInfos();
        }

        public void RegisterPanels()
        {
            // AB mode is switched on before any panel is added, and the common panels go in before
            // the style-specific ones.
            UIDataTable.SetABMode(true);
            RegisterCreditsPanel_Common();

            switch (this.m_StyleType)
            {
                case CreditStyleType.Red:
                    RegisterCreditsPanel_Red();
                    break;
                case CreditStyleType.Blue:
                    RegisterCreditsPanel_Blue();
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Keeps the caller's tables first and appends the seven credit tables. For example, 4
        /// original entries give an 11-entry array with the credit tables at positions 4 to 10.
        /// </summary>
        public TDTableMetaData[] CombineMetaData(TDTableMetaData[] origin)
        {
            TDTableMetaData[] meta = new TDTableMetaData[]
            {
                TDCreditAchievementTable.metaData,
                TDCreditConstTable.metaData,
                TDCreditWheelTable.metaData,
                TDCreditWithdrawTable.metaData,
                TDCreditTaskTable.metaData,
                TDCreditSignTable.metaData,
                TDCreditLanguageTable.GetLanguageMetaData()
            };

            var combinedMetaData = new TDTableMetaData[origin.Length + meta.Length];
            origin.CopyTo(combinedMetaData, 0);
            meta.CopyTo(combinedMetaData, origin.Length);

            return combinedMetaData;
        }

        /// <summary>
        /// Call only after the tables from CombineMetaData have loaded, because it builds the
        /// constants and the server-id lookups that the task and achievement handlers use.
        /// </summary>
        public void OnTableLoaded()
        {
            TDCreditConstTable.InitConst();
            TDCreditAchievementTable.InitAchievementServerDict();
            TDCreditTaskTable.InitTaskServerDict();
        }

        public void ShowEntryUI()
        {
            UIMgr.S.OpenTopPanel<CreditUI>(CreditUI.CreditTopEntryPanel);
        }

        public void SetShareSlogan(string title,string desc,string url)
        {
            m_ShareTitle = title;
            m_ShareDesc = desc;
            m_ShareUrl = url;
        }

        /// <summary>
        /// The share bonus is granted straight after the share request is made; the outcome of the
        /// share is not checked.
        /// </summary>
        public void DoShare()
        {
            TSingleton<SocialMgr>.S.ShareTextWithURL(m_ShareTitle, m_ShareDesc, m_ShareUrl);


            DataClassHandler<CreditLocalData>.data.DoShareBonus();
        }

        /// <summary>
        /// Changes only the local count; no server request is made.
        /// </summary>
        public void AddCreditsToken(BigInteger count)
        {
            DataClassHandler<CreditLocalData>.data.AddPtCount(count);
        }

        private void OnCreditTaskRewardGet(int key, object[] args)
        {
            // Empty or null args are ignored; otherwise the first argument, converted with
            // ToString, is used as the mission id.
            if (args != null && args.Length > 0)
            {
                TSingleton<CreditServerMgr>.S.MissionSubmit(args[0].ToString());
            }
        }


        private void RegisterCreditsPanel_Common()
        {
            // Common panels load from folders under CreditPanels_Common and are registered
            // whatever the style.
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditServerConnectPanel, null, "CreditPanels_Common/CreditServerConnectPanel/CreditServerConnectPanel", true);
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditInvitationPanel, null, "CreditPanels_Common/CreditInvitationPanel/CreditInvitationPanel", true);
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditGetInvitationPanel, null, "CreditPanels_Common/CreditGetInvitationPanel/CreditGetInvitationPanel", true);
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditPopPrizePanel, null, "CreditPanels_Common/CreditPopPrizePanel/CreditPopPrizePanel", true);
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditTopEntryPanel, null, "CreditPanels_Common/CreditTopEntryPanel/CreditTopEntryPanel", true);
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditMainPanel, null, "CreditPanels_Common/CreditMainPanel/CreditMainPanel", true);
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditLoginPanel, null, "CreditPanels_Common/CreditLoginPanel/CreditLoginPanel", true);
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditWheelPanel, null, "CreditPanels_Common/CreditWheelPanel/CreditWheelPanel", true);
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditJackpotPanel, null, "CreditPanels_Common/CreditJackpotPanel/CreditJackpotPanel", true);
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditJackpotRulePanel, null, "CreditPanels_Common/CreditJackpotRulePanel/CreditJackpotRulePanel", true);
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditJackpotPopPanel, null, "CreditPanels_Common/CreditJackpotPopPanel/CreditJackpotPopPanel", true);
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditAchievementPanel, null, "CreditPanels_Common/CreditAchievementPanel/CreditAchievementPanel", true);
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditWithdrawConfirmPanel, null, "CreditPanels_Common/CreditWithdrawConfirmPanel/CreditWithdrawConfirmPanel", true);
        }

        private void RegisterCreditsPanel_Blue()
        {
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditCommonPopPanel, null, "CreditPanels_Blue/CreditCommonPopPanel/CreditCommonPopPanel_Blue", true);
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditPopRecordPanel, null, "CreditPanels_Blue/CreditPopRecordPanel/CreditPopRecordPanel_Blue", true);
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditWithdrawPanel, null, "CreditPanels_Blue/CreditWithdrawPanel/CreditWithdrawPanel_Blue", true);
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditTaskPanel, null, "CreditPanels_Blue/CreditTaskPanel/CreditTaskPanel_Blue", true);
            // The sign panel's prefab path sits inside the CreditTaskPanel folder.
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditSignPanel, null, "CreditPanels_Blue/CreditTaskPanel/CreditSignPanel_Blue", true);
        }

        private void RegisterCreditsPanel_Red()
        {
        }

        void OnApplicationFocus(bool focusStatus)
        {

            // focusStatus is not checked, so the data is saved when focus is gained as well as
            // when it is lost.
            DataClassHandler<CreditLocalData>.Save(false);

        }

        private void OnApplicationQuit()
        {
            DataClassHandler<CreditLocalData>.Save(false);
        }

        void Test()
        {
        }

    }
}
