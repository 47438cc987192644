/*
 * Loads the credit save on construction and turns on auto-save. Its static recorder is the one
 * that CreditLocalData and its sub-records mark dirty.
 */
using SydaTia.Game;

namespace Ixberex
{
    public class CreditLocalInfoMgr : DataClassHandler<CreditLocalData>
    {
        public CreditLocalInfoMgr()
        {
            Load();
            EnableAutoSave();
        }

        #region 事件中心管理和数据跟踪
        public static EventSystem itemEventSystem = new EventSystem();
        public static DataDirtyRecorder dataDirtyRecorder = new DataDirtyRecorder();
        #endregion
    }
}
