/*
 * Small helpers for strings, PlayerPrefs, reflection and Unity objects. DeviceID and CheckIsNewDay
 * keep their state in PlayerPrefs and save it at once. The extension methods parse strings into
 * vectors and enums, create an instance of a type found by name, and reset or change GameObjects
 * and their hierarchies.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Ixberex
{
    public static class Helper
    {
        // "1.0.0,1.0.1" (commas, semicolons, bars or spaces) -> ["1.0.0", "1.0.1"]
        public static List<string> String2ListString(string str)
        {
            return str.Split(new[] { ',', ';', '|', ' ', '\n', '\r', '\t' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }
    }

    public static class DeviceID
    {
        private const string KEY = "Ixberex_DeviceID";

        /// <summary>
        /// On first use this creates a GUID written as 32 hex digits with no dashes (format N).
        /// Later calls return the stored value until PlayerPrefs are cleared.
        /// </summary>
        public static string Get()
        {
            string id = PlayerPrefs.GetString(KEY);
            if (string.IsNullOrEmpty(id))
            {
                id = Guid.NewGuid().ToString("N");
                PlayerPrefs.SetString(KEY, id);
                PlayerPrefs.Save();
            }
            return id;
        }
    }

    public static class CustomExtensions
    {
        // Whole days since the date kept under key, which becomes today; 0 on the first call.
        public static int CheckIsNewDay(string key)
        {
            string last = PlayerPrefs.GetString(key);
            string today = DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            PlayerPrefs.SetString(key, today);
            PlayerPrefs.Save();
            if (string.IsNullOrEmpty(last))
            {
                return 0;
            }
            // If the stored date was three days before today the result is 3. A second call on the
            // same day returns 0. Setting the clock back gives a negative count, and a stored
            // value in another format makes ParseExact throw.
            return (DateTime.Today - DateTime.ParseExact(last, "yyyy-MM-dd", CultureInfo.InvariantCulture)).Days;
        }

        // Milliseconds of local time since 1970-01-01.
        public static string GetTimeStamp()
        {
            // The result is cut to whole milliseconds. No time zone offset is removed, so it
            // differs from a UTC Unix timestamp by the local offset.
            return ((long)(DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds).ToString();
        }

        public static T CreateHandler<T>(string name) where T : class
        {
            // Searches only the assembly that declares T. It looks for a type whose short or full
            // name matches and that T can be assigned from. First throws when none matches, and
            // CreateInstance needs a public parameterless constructor.
            Type type = typeof(T).Assembly.GetTypes().First(t => (t.Name == name || t.FullName == name) && typeof(T).IsAssignableFrom(t));
            return (T)Activator.CreateInstance(type);
        }

        public static void ResetTrans(this Transform trans)
        {
            trans.localPosition = Vector3.zero;
            trans.localRotation = Quaternion.identity;
            trans.localScale = Vector3.one;
        }

        public static void ResetTrs(this GameObject obj)
        {
            obj.transform.ResetTrans();
        }

        public static RectTransform rectTransform(this Component component)
        {
            return component.GetComponent<RectTransform>();
        }

        public static T AddMissingComponent<T>(this GameObject obj) where T : Component
        {
            T comp = obj.GetComponent<T>();
            if (comp == null)
            {
                comp = obj.AddComponent<T>();
            }
            return comp;
        }

        public static void SetAllLayer(this GameObject obj, int layer)
        {
            // The true argument includes inactive children. The object's own Transform is in the
            // list too, so obj itself also gets the layer.
            foreach (Transform trans in obj.GetComponentsInChildren<Transform>(true))
            {
                trans.gameObject.layer = layer;
            }
        }

        // "x,y,z" or "(x, y)" -> Vector3
        public static Vector3 String2Vector3(this string str)
        {
            // "(1.5, 2)" is trimmed to "1.5, 2", split into 1.5 and 2, and gives (1.5, 2, 0).
            // float.Parse accepts the space after each comma. Fewer than two numbers throws.
            float[] v = str.Trim('(', ')', ' ').Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            return new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0f);
        }

        public static T GetStringEnum<T>(this string str)
        {
            // Matching is case-sensitive, and Enum.Parse throws when str names no member of T.
            return (T)Enum.Parse(typeof(T), str);
        }
    }
}

namespace Ixberex.Extension
{
    // Present so that `using Ixberex.Extension;` resolves.
    internal static class ExtensionNamespaceAnchor
    {
    }
}
