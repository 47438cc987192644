// Plain stand-in for the analytics service: events are printed.
using UnityEngine;

namespace Ixberex
{
    public class DataAnalysisMgr : TMonoSingleton<DataAnalysisMgr>
    {
        public void CustomEvent(string eventId, string label)
        {
            Debug.Log(string.Format("[Analytics] {0}: {1}", eventId, label));
        }

        public void SatoriEvt_CheckIn(string day)
        {
            Debug.Log(string.Format("[Analytics] check in: {0}", day));
        }
    }
}
