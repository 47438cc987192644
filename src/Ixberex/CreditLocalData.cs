/*
 * Holds the player's locally saved credit state: points, server profile fields, per-day ad and
 * share counters, and the sub-records for achievements, daily tasks, wheel, withdrawals, sign-in
 * and draws. Points are kept in a BigInteger mirrored into strPt, which is the saved form and is
 * parsed back on load. New saves go through InitWithEmptyData, and loaded saves go through
 * OnDataLoadFinish. OnDataLoadFinish recreates any missing sub-record before wiring its dirty
 * recorder and initialising it. Each mutator marks the data dirty for saving, and point changes
 * also send OnCreditPtUpdate.
 */
using SydaTia.Game;
using Ixberex;
using UnityEngine;

namespace Ixberex
{
    //本地玩家数据
    public class CreditLocalData : IDataClass
    {
        //玩家积分数量
        public string strPt = "0";
        /// <summary>
        /// Working copy of the points. Every point setter rewrites strPt from it, so the saved text
        /// matches.
        /// </summary>
        private BigInteger m_PtCount;

        //玩家现金 仅作后端返回值用
        public double cash;
        //分享奖励是否已领取
        public bool isShared;
        //视屏广告次数
        public int bonusCount;
        //掉落广告次数
        public int dropBonusCount;
        //定时弹窗广告次数
        public int popBonusCount;
        //记录当前天数
        public string lastPlayDateStr;

        //成就任务数据
        public CreditAchieveData achievementData;
        //日常任务数据
        public CreditDailyTaskData taskData;
        //幸运转盘数据
        public CreditWheelData wheelData;
        //提现数据
        public CreditWithdrawData withdrawData;
        //签到数据
        public CreditSignData signData;
        //夺宝数据
        public CreditDrawData drawData;

        public string userId;
        public string nickname;
        public string deviceId;
        public string wechatId;
        public string inviteCode;

        public CreditLocalData()
        {
            // Attaches the shared recorder from CreditLocalInfoMgr so SetDataDirty calls are
            // tracked for saving.
            SetDirtyRecorder(CreditLocalInfoMgr.dataDirtyRecorder);
        }

        public override void InitWithEmptyData()
        {
            Log.w("InitWithEmptyData");


            strPt = "0";

            achievementData = new CreditAchieveData();
            taskData = new CreditDailyTaskData();
            wheelData = new CreditWheelData();
            withdrawData = new CreditWithdrawData();
            signData = new CreditSignData();
            drawData = new CreditDrawData();

            ResetDailyParams();
        }

        public override void OnDataLoadFinish()
        {
            // Rebuilds the working BigInteger from the saved text before anything reads the
            // points.
            m_PtCount = new BigInteger(strPt);

            // A loaded save may lack a sub-record, leaving it null, so each one is created here
            // before its recorder is wired.
            if (achievementData == null)
                achievementData = new CreditAchieveData();

            if (taskData == null)
                taskData = new CreditDailyTaskData();

            if (wheelData == null)
                wheelData = new CreditWheelData();

            if (withdrawData == null)
                withdrawData = new CreditWithdrawData();

            if (signData == null)
                signData = new CreditSignData();

            if (drawData == null)
                drawData = new CreditDrawData();

            // Each sub-record gets the recorder before InitAll, so dirty marks made during InitAll
            // are recorded.
            achievementData.SetDirtyRecorder(CreditLocalInfoMgr.dataDirtyRecorder);
            achievementData.InitAll();
            taskData.SetDirtyRecorder(CreditLocalInfoMgr.dataDirtyRecorder);
            taskData.InitAll();
            wheelData.SetDirtyRecorder(CreditLocalInfoMgr.dataDirtyRecorder);
            withdrawData.SetDirtyRecorder(CreditLocalInfoMgr.dataDirtyRecorder);
            withdrawData.InitAll();
            signData.SetDirtyRecorder(CreditLocalInfoMgr.dataDirtyRecorder);
            drawData.SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
        }

        public void ResetData()
        {
            InitWithEmptyData();
        }


        public void AddPtCount(BigInteger count)
        {
            m_PtCount += count;
            // Negative results clamp to zero: 100 plus -250 leaves 0, not -150.
            if (m_PtCount < 0)
            {
                m_PtCount = 0;
            }
            strPt = m_PtCount.ToString();
            // Listeners are notified before the dirty mark is set.
            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditPtUpdate);
            SetDataDirty();
        }

        public void SetPtCount(BigInteger count)
        {
            m_PtCount = count;
            if (m_PtCount < 0)
            {
                m_PtCount = 0;
            }
            strPt = m_PtCount.ToString();
            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditPtUpdate);
            SetDataDirty();
        }

        public BigInteger GetPts()
        {
            if (m_PtCount == null)
            {
                m_PtCount = new BigInteger(strPt);
            }
            return m_PtCount;
        }


        /// <summary>
        /// Clears the per-day counters and refills the draw allowance from DAILY_DRAW_LIMIT and the
        /// wheel chances. drawData, taskData and wheelData must already exist, so InitWithEmptyData
        /// creates them first.
        /// </summary>
        public void ResetDailyParams()
        {
            isShared = false;
            popBonusCount = dropBonusCount = bonusCount = 0;
            drawData.dailyCount = TDCreditConstTable.GetKeyInt("DAILY_DRAW_LIMIT");
            taskData.ResetTask();
            wheelData.ResetWheel();
            SetDataDirty();
        }

        public void DoShareBonus()
        {
            // The share bonus is recorded once; repeated calls do nothing until ResetDailyParams
            // clears the flag.
            if (isShared)
            {
                return;
            }
            isShared = true;
            SetDataDirty();
        }

        public void DoAdBonus()
        {
            ++bonusCount;
            SetDataDirty();
        }
        
        public void DoDropBonus()
        {
            ++dropBonusCount;
            SetDataDirty();
        }
        
        public void DoPopBonus()
        {
            ++popBonusCount;
            SetDataDirty();
        }


        /// <summary>
        /// Overwrites the local profile and points with the server's user data. If the server marks
        /// the user as new, an "initial_coin" mission with zero values is submitted.
        /// </summary>
        public void UpdateNetData(CreditHttpPortData.UserData netData)
        {
            {
                userId = netData.id;
                Log.e(userId);
                wechatId = netData.wechat_openid;
                nickname = netData.name;
                withdrawData.hasWithdraw = netData.has_withdrawn;
                inviteCode = netData.invitation_code;
                // The server value replaces the local points outright, with no clamping; the next
                // line keeps strPt in step.
                m_PtCount = netData.coin;
                strPt = m_PtCount.ToString();
                cash = netData.cash;

                if (netData.is_new)
                {
                    TSingleton<CreditServerMgr>.S.MissionSubmit("initial_coin", 0, 0);
                }

                TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditPtUpdate);
                SetDataDirty();
            }
        }
    }
}
