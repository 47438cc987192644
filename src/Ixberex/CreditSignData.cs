/*
 * Tracks daily sign-in by counting whole days since the first start and remembering the day count
 * at the last sign.
 */
using System;
using SydaTia.Game;
using UnityEngine;

namespace Ixberex
{
    public class CreditSignData : DataDirtyHandler
    {
        public string strFirstStartTime;
        public int passDay = -1;
        public int signId;

        public CreditSignData()
        {
            if (string.IsNullOrEmpty(strFirstStartTime))
            {
                strFirstStartTime = DateTime.Now.ToLongDateString();
            }
        }

        public int GetPassDay()
        {
            // The stored text holds only the date part, so it parses to midnight and Days counts
            // whole days since then.
            DateTime date = DateTime.Parse(strFirstStartTime);
            TimeSpan passTime = DateTime.Now - date;
            return passTime.Days;
        }

        public void DoSign()
        {
            signId++;
            passDay = GetPassDay();
            SetDataDirty();
        }

        public bool isGetDaily()
        {
            // passDay starts at -1, so this is false until the first DoSign. After signing on day
            // 3, it stays true until the count reaches 4.
            return GetPassDay() == passDay;
        }
    }
}
