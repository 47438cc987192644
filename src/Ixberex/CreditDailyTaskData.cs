/*
 * Holds the daily task recorders plus the jackpot attendance state: whether the player joined,
 * whether they attend, on which day, and with how many attenders. InitAll builds the recorders
 * from the task table. The first StartTasks subscribes to sign-in checks, and later calls mark the
 * join. Days are counted as local calendar day numbers, so AttendOverDay turns true once the local
 * date passes attendDay.
 */
using System;
using System.Collections.Generic;

namespace Ixberex
{
    public class CreditDailyTaskData : DataDirtyHandler
    {
        public List<CreditDailyTaskRecorder> lstRecorders = new List<CreditDailyTaskRecorder>();
        public bool isJoined;
        public bool isAttender;
        public int attendDay;
        public int attenderNum;
        private Dictionary<int, CreditDailyTaskRecorder> m_DailyMap = new Dictionary<int, CreditDailyTaskRecorder>();
        private bool m_Started;

        // One recorder per table row, keeping the saved progress of rows already known.
        public void InitAll()
        {
            var recorders = new List<CreditDailyTaskRecorder>();
            m_DailyMap.Clear();
            foreach (var conf in TDCreditTaskTable.dataList)
            {
                var recorder = lstRecorders.Find(p => p.id == conf.id) ?? new CreditDailyTaskRecorder();
                recorder.SetDirtyRecorder(m_Recorder);
                recorder.BindConf(conf);
                recorders.Add(recorder);
                m_DailyMap[conf.id] = recorder;
            }
            lstRecorders = recorders;
        }

        public Dictionary<int, CreditDailyTaskRecorder> GetDailyMap()
        {
            return m_DailyMap;
        }

        // The first call (CreditTaskMgr.Init, at the start) only starts the handlers; a later one is the jackpot's join.
        public void StartTasks()
        {
            // This runs on every call; a recorder whose handler ResetProgress has not yet created
            // is skipped inside StartHandler.
            lstRecorders.ForEach(p => p.StartHandler());
            if (!m_Started)
            {
                m_Started = true;
                TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditTaskTrigger, OnCheckSign);
                return;
            }
            isJoined = true;
            // On a repeated join attendDay is kept, and it is only set again after ResetAttend
            // clears isAttender.
            if (!isAttender)
            {
                isAttender = true;
                attendDay = Today();
            }
            SetDataDirty();
        }

        public void ResetTask()
        {
            // ResetProgress also creates each recorder's handler, so a following StartTasks begins
            // counting triggers.
            lstRecorders.ForEach(p => p.ResetProgress());
            isJoined = false;
            attenderNum = 0;
        }

        public bool AttendOverDay()
        {
            return Today() > attendDay;
        }

        public void ResetAttend()
        {
            isAttender = false;
            SetDataDirty();
        }

        public void SetMaxAttenderNum(int num)
        {
            // Keeps the largest count seen: with 12 stored, 9 is ignored and 15 replaces it.
            if (num > attenderNum)
            {
                attenderNum = num;
                SetDataDirty();
            }
        }

        private static int Today()
        {
            // Counts days since 1 January of year 1 in local time, so consecutive dates differ by
            // exactly one.
            return DateOnly.FromDateTime(DateTime.Now).DayNumber;
        }

        // The sign-in check: tells whether today's sign is still open and the number of signs taken.
        private void OnCheckSign(int key, params object[] args)
        {
            // The trigger event carries every task kind, and args[0] must be a CreditTaskType or
            // the cast throws.
            if ((CreditTaskType)args[0] != CreditTaskType.CheckSign)
            {
                return;
            }
            CreditSignData signData = DataClassHandler<CreditLocalData>.data.signData;
            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditSignChecked, !signData.isGetDaily(), signData.signId);
        }
    }
}
