/*
 * Loads tab-separated text tables from Resources into typed rows by reflection. Each
 * TDTable<TTable, TRow> type has its own static rows and a metadata object that names its file.
 * Load reads each named file and passes the text to that metadata's onParse, which replaces
 * dataList with freshly parsed rows. Lookups see data only after Load has run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace Ixberex
{
    public class TDTableMetaData
    {
        public string tableName { get; private set; }
        public Action<string> onParse { get; private set; }

        public TDTableMetaData(string name, Action<string> parse)
        {
            tableName = name;
            onParse = parse;
        }
    }

    public static class TableLoader
    {
        // Each table is Resources/Config/<name>.txt: tab-separated, a header row of column names.
        public static void Load(TDTableMetaData[] metas)
        {
            foreach (TDTableMetaData meta in metas)
            {
                // A missing asset makes Resources.Load return null, so .text throws and the tables
                // after it in the array stay unloaded.
                meta.onParse(Resources.Load<TextAsset>("Config/" + meta.tableName).text);
            }
        }

        public static List<T> ParseRows<T>(string text) where T : new()
        {
            List<T> rows = new List<T>();
            // Carriage returns are stripped so CRLF files don't leave "\r" in the last cell, and
            // blank lines are dropped. An empty text leaves no lines, and lines[0] then throws.
            string[] lines = text.Replace("\r", "").Split('\n', StringSplitOptions.RemoveEmptyEntries);
            // Each header is matched to a public property of the same name. A header with no such
            // property gives null here, and that column is skipped below.
            PropertyInfo[] props = Array.ConvertAll(lines[0].Split('\t'), h => typeof(T).GetProperty(h.Trim()));
            for (int i = 1; i < lines.Length; i++)
            {
                string[] cells = lines[i].Split('\t');
                T row = new T();
                // A short row leaves its trailing properties at their defaults, and cells beyond
                // the header are ignored.
                for (int c = 0; c < props.Length && c < cells.Length; c++)
                {
                    // The invariant culture makes "0.5" parse the same on every device locale. A
                    // cell that cannot convert to the property's type throws FormatException.
                    props[c]?.SetValue(row, Convert.ChangeType(cells[c], props[c].PropertyType, CultureInfo.InvariantCulture));
                }
                rows.Add(row);
            }
            return rows;
        }
    }

    // Rows and metadata of one table; the file name is the table class name without "TD" and "Table".
    public class TDTable<TTable, TRow> where TRow : new()
    {
        public static List<TRow> dataList { get; private set; } = new List<TRow>();
        public static int count => dataList.Count;
        /// <summary>
        /// Each closed generic type has its own static rows and metadata. For example,
        /// TDUpgradeItemTable slices to the file name "UpgradeItem".
        /// </summary>
        public static TDTableMetaData metaData { get; } = new TDTableMetaData(typeof(TTable).Name[2..^5],
            text => dataList = TableLoader.ParseRows<TRow>(text));
    }

    public class TDKeyValue
    {
        public string key { get; private set; }
        public string value { get; private set; }
    }

    public class TDKeyValueTable<TTable> : TDTable<TTable, TDKeyValue>
    {
        protected static string Find(string key)
        {
            // Linear search that returns the first matching row's value, or null when no row
            // matches.
            return dataList.Find(r => r.key == key)?.value;
        }
    }
}
