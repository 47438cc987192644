/*
 * Turns credit server replies into local state and reward UI. Init subscribes to the mission-info
 * and mission-verified events and starts the local task timers. Fetched global missions update
 * achievement points, while verified submissions are routed by mission id to a reward panel or
 * message and to the sign, daily-task or achievement data. CheckAttended shows the jackpot pop-up
 * once an attended period is over and then resets it.
 */
using SydaTia.Game;
using UnityEngine;

namespace Ixberex
{
    public class CreditTaskMgr : TSingleton<CreditTaskMgr>
    {
        public void Init()
        {
            TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditMissionInfoFetched, OnCreditMissionInfoFetched);
            TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditMissionVerified, OnCreditMissionVerified);

            DataClassHandler<CreditLocalData>.data.taskData.StartTasks();
        }

        private void OnCreditMissionInfoFetched(int key, object[] args)
        {
            if (args!=null && args.Length>0)
            {
                // CreditServerMgr sends this event only when data.data is non-null, so the loop
                // can index it directly.
                CreditHttpPortData.Get_Mission_Info.DataReceive data = (CreditHttpPortData.Get_Mission_Info.DataReceive)args[0];
                for (int i = 0; i < data.data.Count; i++)
                {
                    switch (data.data[i].limit_type)
                    {

                        case "global":
                            // Only "global" entries that match an achievement config update
                            // points; "daily" and any other limit type are ignored.
                            var conf = TDCreditAchievementTable.GetAchievementConf(data.data[i].id);
                            if (conf != null)
                            {
                                DataClassHandler<CreditLocalData>.data
                                .achievementData.GetAchieveRecorder(conf.id)
                                .UpdatePt((int)data.data[i].bonus);
                            }
                            break;
                        case "daily":
                            break;
                            default:
                                break;
                    }

                }
            }
        }

        /// <summary>
        /// Routing order: exact mission ids first, then ids containing "sign_", then a config
        /// lookup for everything else.
        /// </summary>
        private void OnCreditMissionVerified(int key, object[] args)
        {

            if (args != null && args.Length > 0)
            {
                CreditHttpPortData.Mission_Submit.SubData data = (CreditHttpPortData.Mission_Submit.SubData)args[0];

                if(data == null)
                {
                    return;
                }

                switch (data.record.mission_id)
                {
                    case "daily_dropcoin":

                        // The drop-coin reward passes true plus the mission and record ids, which
                        // the pop-coin case does not; pop-coin only shows a floating message.
                        UIMgr.S.OpenTopPanel<UIID>(UIID.GetPropertyPanel, null, PropertyType.Coin, data.coin_delta, true, data.record.mission_id, data.record.id);
                        break;
                    case "daily_popcoin":
                        TSingleton<FloatMessage>.S.ShowMsg(string.Format("金币+{0}", data.coin_delta));
                        break;
                    case "egg":
                        UIMgr.S.OpenTopPanel<UIID>(UIID.GetPropertyPanel,null, PropertyType.Coin, data.coin_delta);
                        break;
                    default:
                        if (data.record.mission_id.Contains("sign_"))
                        {
                            UIMgr.S.OpenTopPanel<UIID>(UIID.GetPropertyPanel, null, PropertyType.Coin, data.coin_delta, true, data.record.mission_id, data.record.id);

                            // The first sign reward of the day marks the daily sign; any later one
                            // sets the extra sign reward flag. OnCreditDoSign is sent in both
                            // cases.
                            if (!DataClassHandler<CreditLocalData>.data.signData.isGetDaily())
                            {
                                DataClassHandler<CreditLocalData>.data.signData.DoSign();
                                TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("DoSign", data.record.mission_id);
                            }
                            else
                            {
                                DataClassHandler<PlayerInfoData>.data.SetGetExtraSignReward();
                                TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("DoSign_extra", data.record.mission_id);
                            }
                            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditDoSign);

                        }
                        else
                        {
                            CheckConfTaskCompletion(data);
                        }
                        break;
                }

            }
        }

        /// <summary>
        /// Tables are checked in order: upgrade items, then daily tasks, then achievements. A match
        /// in the upgrade table returns at once and shows a panel only for levels above 2, so for
        /// example a level 2 item shows nothing.
        /// </summary>
        private void CheckConfTaskCompletion(CreditHttpPortData.Mission_Submit.SubData data)
        {
            var upgrateConf = TDUpgradeItemTable.GetServerItem(data.record.mission_id);
            if (upgrateConf != null)
            {
                if (upgrateConf.level > 2)
                {
                    var itemData = PlayerInfoMgr.GetUpgradeItemData(upgrateConf.level);
                    UIMgr.S.OpenTopPanel<UIID>(UIID.GetPropertyPanel,null,PropertyType.Item, itemData.GetUnlockPrize(), true, data.record.mission_id, data.record.id, upgrateConf.icon);
                }
                return;
            }

            var dailyConf = TDCreditTaskTable.GetTaskConf(data.record.mission_id);
            if (dailyConf!=null)
            {
                DataClassHandler<CreditLocalData>
                    .data.taskData.GetDailyMap()[dailyConf.id].GetReward();
                // The panel shows the configured ptNum, not the server's coin_delta; doubling is
                // offered only when canDouble is positive.
                UIMgr.S.OpenTopPanel<UIID>(UIID.GetPropertyPanel,null,PropertyType.Coin, dailyConf.ptNum, dailyConf.canDouble > 0, data.record.mission_id,data.record.id);
            }
            else
            {
                var conf = TDCreditAchievementTable.GetAchievementConf(data.record.mission_id);
                if (conf != null)
                {
                    DataClassHandler<CreditLocalData>
                        .data.achievementData.GetAchieveRecorder(conf.id).GetReward();
                    UIMgr.S.OpenTopPanel<UIID>(UIID.GetPropertyPanel,null,PropertyType.Coin, conf.ptNum);
                }
            }
        }

        public void CheckAttended()
        {
            if (DataClassHandler<CreditLocalData>.data.taskData.isAttender
                && DataClassHandler<CreditLocalData>.data.taskData.AttendOverDay())
            {
                // The base is at least 1440 times a random 10 to 20. With attenderNum 5000 and a
                // draw of 12 it becomes max(5000, 17280) = 17280, so the panel gets 518400 and
                // 17280 scaled by a random 0.5 to 0.6.
                int realTiimeBase = Mathf.Max(DataClassHandler<CreditLocalData>.data.taskData.attenderNum, 60 * 24 * RandomHelper.Range(10, 20));

                UIMgr.S.OpenTopPanel<CreditUI>(CreditUI.CreditJackpotPopPanel, null, realTiimeBase * 30, realTiimeBase * RandomHelper.Range(0.5f, 0.6f));

                DataClassHandler<CreditLocalData>.data.taskData.ResetAttend();
            }
        }
    }
}
