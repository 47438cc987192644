/*
 * Declares the credit feature's tables on top of the generic TDTable and TDKeyValueTable classes.
 * TableLoader.ParseRows fills each row class from tab-separated text, and each table class keeps
 * its rows in the static dataList it inherits for its own type. The const, achievement and task
 * tables also build a dictionary from dataList: the const table parses each value as an int, and
 * the other two key their rows by serverId. Parsing replaces dataList with a new list, so the Init
 * methods must run after loading or their dictionaries stay stale.
 */
using System.Collections.Generic;

namespace Ixberex
{
    public class TDCreditConstTable : TDKeyValueTable<TDCreditConstTable>
    {
        private static Dictionary<string, int> m_ConstDict = new Dictionary<string, int>();

        public static void InitConst()
        {
            m_ConstDict.Clear();
            // int.Parse throws FormatException on a value that is not a plain integer, which stops
            // the fill partway. When a key appears twice, the later row's value wins.
            dataList.ForEach(r => m_ConstDict[r.key] = int.Parse(r.value));
        }

        public static int GetKeyInt(string key)
        {
            // Throws KeyNotFoundException for an unknown key, and for every key if InitConst has
            // not run.
            return m_ConstDict[key];
        }
    }

    public class TDCreditLanguageTable : TDKeyValueTable<TDCreditLanguageTable>
    {
        public static TDTableMetaData GetLanguageMetaData()
        {
            // The inherited metadata gets its name by slicing the type name:
            // "TDCreditLanguageTable" drops "TD" and "Table", giving "CreditLanguage".
            return metaData;
        }

        public static string GetFormat(string key, params object[] args)
        {
            string text = Find(key);
            // An unknown key comes back as itself, unformatted. A known text "{0} pts" with
            // argument 5 gives "5 pts". A text that refers to more arguments than are passed makes
            // string.Format throw.
            return text == null ? key : string.Format(text, args);
        }
    }

    public class TDCreditAchievement
    {
        public int id { get; private set; }
        public string serverId { get; private set; }
        public string title { get; private set; }
        public int goal { get; private set; }
        public int ptNum { get; private set; }
    }

    public class TDCreditAchievementTable : TDTable<TDCreditAchievementTable, TDCreditAchievement>
    {
        private static Dictionary<string, TDCreditAchievement> m_ServerDict = new Dictionary<string, TDCreditAchievement>();

        public static void InitAchievementServerDict()
        {
            m_ServerDict.Clear();
            // Each serverId maps to one row; when two rows share a serverId, the later one wins.
            dataList.ForEach(r => m_ServerDict[r.serverId] = r);
        }

        public static TDCreditAchievement GetAchievementConf(string serverId)
        {
            // A missing serverId leaves conf null, so callers get null rather than an exception. A
            // null serverId makes the dictionary throw.
            m_ServerDict.TryGetValue(serverId, out TDCreditAchievement conf);
            return conf;
        }
    }

    public class TDCreditTask
    {
        public int id { get; private set; }
        public string serverId { get; private set; }
        public string title { get; private set; }
        public int ptNum { get; private set; }
        public string handler { get; private set; }
        public string questGoal { get; private set; }
        public int canDouble { get; private set; }
    }

    public class TDCreditTaskTable : TDTable<TDCreditTaskTable, TDCreditTask>
    {
        private static Dictionary<string, TDCreditTask> m_ServerDict = new Dictionary<string, TDCreditTask>();

        public static void InitTaskServerDict()
        {
            m_ServerDict.Clear();
            // Same indexing as the achievement table: the last row with a given serverId wins.
            dataList.ForEach(r => m_ServerDict[r.serverId] = r);
        }

        public static TDCreditTask GetTaskConf(string serverId)
        {
            m_ServerDict.TryGetValue(serverId, out TDCreditTask conf);
            return conf;
        }
    }

    public class TDCreditWheel
    {
        public int id { get; private set; }
        public int weight { get; private set; }
        public int amount { get; private set; }
        public string handlerName { get; private set; }
    }

    public class TDCreditWheelTable : TDTable<TDCreditWheelTable, TDCreditWheel>
    {
    }

    public class TDCreditWithdraw
    {
        public string cash { get; private set; }
        public int needPt { get; private set; }
    }

    public class TDCreditWithdrawTable : TDTable<TDCreditWithdrawTable, TDCreditWithdraw>
    {
    }

    public class TDCreditSign
    {
        public int day { get; private set; }
        public int reward { get; private set; }
    }

    public class TDCreditSignTable : TDTable<TDCreditSignTable, TDCreditSign>
    {
    }
}
