/*
 * Keeps one recorder per achievement table row, fed by the server's mission records and by each
 * verified mission reward. InitAll rebuilds the list and the id map and subscribes to mission
 * verification. UpdateNetData and OnMissionVerified then change the recorders, and both end in
 * SendChecked, which tells the achievement views to refresh and raises the red point when a reward
 * is waiting.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
    public class CreditAchieveData : DataDirtyHandler
    {
        public List<CreditAchieveRecorder> lstRecorders = new List<CreditAchieveRecorder>();
        /// <summary>
        /// Filled only by InitAll; GetAchieveRecorder throws KeyNotFoundException for an id that
        /// was never put here.
        /// </summary>
        private Dictionary<int, CreditTaskRecorder> m_AchieveMap = new Dictionary<int, CreditTaskRecorder>();

        // One recorder per table row, keeping the saved progress of rows already known.
        public void InitAll()
        {
            var recorders = new List<CreditAchieveRecorder>();
            m_AchieveMap.Clear();
            foreach (var conf in TDCreditAchievementTable.dataList)
            {
                var recorder = lstRecorders.Find(p => p.id == conf.id) ?? new CreditAchieveRecorder();
                recorder.SetDirtyRecorder(m_Recorder);
                recorder.BindConf(conf);
                recorders.Add(recorder);
                m_AchieveMap[conf.id] = recorder;
            }
            // Replacing the list drops any saved recorder whose id is no longer in the table.
            lstRecorders = recorders;
            TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditMissionVerified, OnMissionVerified);
        }

        public Dictionary<int, CreditTaskRecorder> GetAchieveMap()
        {
            return m_AchieveMap;
        }

        public CreditTaskRecorder GetAchieveRecorder(int id)
        {
            return m_AchieveMap[id];
        }

        // The server's records of achievement missions mark the achievements already claimed.
        public void UpdateNetData(List<CreditHttpPortData.Mission_Query.MissionRecord> records)
        {
            // This clears completed as well as setting it: a recorder whose portId matches no
            // record ends up not completed.
            lstRecorders.ForEach(p => p.completed = records.Exists(r => r.mission_id == p.portId));
            SetDataDirty();
            SendChecked();
        }

        // Every reward the server pays, other than an achievement's own, counts for the achievements.
        private void OnMissionVerified(int key, params object[] args)
        {
            var data = (CreditHttpPortData.Mission_Submit.SubData)args[0];
            if (TDCreditAchievementTable.GetAchievementConf(data.record.mission_id) == null)
            {
                // The increase is capped per recorder: with goal 5, progress 4 becomes 5 and
                // progress 5 stays 5.
                lstRecorders.ForEach(p => p.progress = Mathf.Min(p.progress + 1, p.goal));
                SetDataDirty();
                SendChecked();
            }
        }

        private void SendChecked()
        {
            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditAchievementChecked);
            if (lstRecorders.Exists(p => p.CanClaim()))
            {
                // Only true is sent here; nothing in this class turns the red point off.
                TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditTaskRedPoint, true);
            }
        }
    }
}
