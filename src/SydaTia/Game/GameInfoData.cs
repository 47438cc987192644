/*
 * Saved play-tracking data holds days played, a last play time kept as a numeric string, and a
 * stored day number. When loading finishes, a stored value that differs from today's day of the
 * year triggers GameDataMgr.NewDay and marks the data dirty. The manager loads the data on
 * construction and then turns on auto-save.
 */
using System;
using Ixberex;
namespace SydaTia.Game
{
    public class GameInfoData : IDataClass
    {
        public EInt playedDays = 0;//累计游玩天数

        public string lastPlayTimeString = "0";

        public int m_DayOfWeeks = -1;

        public GameInfoData() : base()
        {
            this.SetDirtyRecorder(GameInfoDataMgr.dataDirtyRecorder);
        }

       
        public override void InitWithEmptyData()
        {
            Log.w("InitWithEmptyData");
        }

        public override void OnDataLoadFinish()
        {
            if (DateTime.Now.DayOfYear != m_DayOfWeeks)
            {
                m_DayOfWeeks = DateTime.Now.DayOfYear;
                GameDataMgr.S.NewDay();
                SetDataDirty();
            }
        }

        public void ResetData()
        {
            InitWithEmptyData();
        }

        public void NewDay()
        {
            playedDays += 1;
            SetDataDirty();
        }
    }

    public class GameInfoDataMgr : DataClassHandler<GameInfoData>
    {
        public static DataDirtyRecorder dataDirtyRecorder = new DataDirtyRecorder();

        public GameInfoDataMgr()
        {
            Load();
            EnableAutoSave();
        }
        public static void SetLastPlayTime(string time)
        {
            // Both strings must parse as long, and only a larger value replaces the stored one, so
            // the initial "0" yields to any positive time.
            if(long.Parse(time) > long.Parse(data.lastPlayTimeString))
            {
                data.lastPlayTimeString = time;
                data.SetDataDirty();
            }
        }
    }
}
