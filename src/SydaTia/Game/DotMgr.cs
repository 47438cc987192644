/*
 * Passes custom analytics events, a dot name plus label, straight to DataAnalysisMgr.CustomEvent.
 */
using Ixberex;
/***
 * 
 * 整合Qarth中打点接口，避免多项目间差异
 * 
 */

namespace SydaTia.Game
{
    public class DotMgr : TSingleton<DotMgr>
    {
        public void CustEvent(string dot, string label)
        {
            TMonoSingleton<DataAnalysisMgr>.S.CustomEvent(dot, label);
        }
    }
}
