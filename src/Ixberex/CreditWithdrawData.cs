/*
 * Holds the withdrawal options and the points-per-cash ratio. InitAll builds default items from
 * the withdraw table only when no list was loaded; otherwise it only reattaches the loaded items
 * to the recorder. UpdateNetData replaces the list with server records, pricing each one from the
 * ratio, and sends OnCreditWithdrawInfoFetched.
 */
using System.Collections.Generic;
using SydaTia.Game;
using UnityEngine;

namespace Ixberex
{
    public class CreditWithdrawData : DataDirtyHandler
    {
        public bool hasWithdraw;
        public List<CreditWithdrawItemData> lstItems;
        public int todayRatio = 10000;
        
        public void InitAll()
        {
            if (lstItems == null)
            {
                lstItems = new List<CreditWithdrawItemData>();
                for (int i = 0; i < TDCreditWithdrawTable.dataList.Count; i++)
                {
                    TDCreditWithdraw conf = TDCreditWithdrawTable.dataList[i];
                    CreditWithdrawItemData item = new CreditWithdrawItemData();
                    // The recorder is attached before the dirty mark below, so the mark is
                    // recorded.
                    item.SetDirtyRecorder(m_Recorder);
                    item.cash = double.Parse(conf.cash);
                    item.needPt = conf.needPt;
                    item.SetDataDirty();
                    lstItems.Add(item);
                }
            }
            else
            {
                // Loaded items are attached to this record's recorder so their changes are
                // tracked.
                lstItems.ForEach(p => p.SetDirtyRecorder(m_Recorder));
            }

            SetDataDirty();
        }

        public void UpdateNetData(int ratio, List<CreditHttpPortData.Get_Withdraw_Info.MissionRecord> records)
        {
            todayRatio = ratio;
            // Server records replace all items, including the table defaults.
            lstItems.Clear();

            for (int i = 0; i < records.Count; ++i)
            {
                CreditWithdrawItemData item = new CreditWithdrawItemData();
                item.SetDirtyRecorder(m_Recorder);
                item.cash = records[i].amount;
                item.text = records[i].text;
                item.desc = records[i].description;
                // Points needed are the ratio times the cash amount, truncated: a ratio of 10000
                // and an amount of 0.5 give 5000.
                item.needPt = (int)(ratio * records[i].amount);
                item.missionId = records[i].id;
                item.limit = records[i].limit;
                item.SetDataDirty();
                lstItems.Add(item);
            }
            
            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditWithdrawInfoFetched);
            SetDataDirty();
        }
    }

    public class CreditWithdrawItemData : DataDirtyHandler
    {
        public double cash;
        public int needPt;
        public string text;
        public string desc;
        public string missionId;
        public int limit = -1;
    }
}
