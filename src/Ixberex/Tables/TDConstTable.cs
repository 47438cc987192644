/*
 * Key-value tables for constants and texts that fall back when a key has no row: constants to the
 * caller's default, texts to the key itself.
 */
using System;

namespace Ixberex
{
    public enum ConstType
    {
        SOUND_DEFAULT_BUTTON,
        SOUND_MAINBGM,
    }

    public class TDConstTable : TDKeyValueTable<TDConstTable>
    {
        public static string QueryString<T>(T key, string defaultValue = "") where T : IConvertible
        {
            // The key is matched by its ToString text, so ConstType.SOUND_MAINBGM looks up the row
            // "SOUND_MAINBGM".
            return Find(key.ToString()) ?? defaultValue;
        }
    }

    public class TDLanguageTable : TDKeyValueTable<TDLanguageTable>
    {
        public static string Get(string key)
        {
            return Find(key) ?? key;
        }
    }
}
