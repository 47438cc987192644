// Stand-in for the Unity engine: Resources.Load of prefabs (built from Resources/<path>.view.json view files), text assets (<path>.txt) and blank art placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        private const int MaxBlankDepth = 4;
        private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type type)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            bool wantsAsset = type != typeof(Object) && type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type) && type != typeof(TextAsset);
            string key = wantsAsset ? type.FullName + ":" + path : path;
            if (!s_Cache.TryGetValue(key, out Object asset))
            {
                // Any other asset type comes back as a new blank instance for any path, whether or
                // not a file exists there, unlike Unity, which returns null when nothing is at the
                // path.
                if (wantsAsset)
                {
                    asset = (Object)Activator.CreateInstance(type, true);
                    asset.name = Path.GetFileName(path);
                }
                else if (File.Exists(file + ".view.json"))
                {
                    asset = BuildView(file + ".view.json", Path.GetFileName(path));
                }
                else if (File.Exists(file + ".txt"))
                {
                    asset = new TextAsset(File.ReadAllText(file + ".txt")) { name = Path.GetFileName(path) };
                }
                if (asset == null)
                {
                    return null;
                }
                s_Cache[key] = asset;
            }
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type))
            {
                return go.GetComponent(type);
            }
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        private static GameObject BuildView(string file, string name)
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                var refs = new List<Action>();
                GameObject root = Node(doc.RootElement, name, null, null, 0, refs);
                refs.ForEach(r => r());
                return root;
            }
        }

        // a view node: an object with its components, text, fields and children; `parent` null makes a prefab asset root
        private static GameObject Node(JsonElement node, string name, Type fieldType, Transform parent, int depth, List<Action> refs)
        {
            var go = new GameObject(node.TryGetProperty("name", out JsonElement n) ? n.GetString() : name, parent == null);
            go.transform.Attach(parent);
            if (node.TryGetProperty("active", out JsonElement active))
            {
                go.m_ActiveSelf = active.GetBoolean();
            }
            if (node.TryGetProperty("components", out JsonElement components))
            {
                foreach (JsonElement c in components.EnumerateArray())
                {
                    go.AddComponent(FindType(c.GetString()));
                }
            }
            if (fieldType != null && typeof(Component).IsAssignableFrom(fieldType) && !fieldType.IsAbstract && go.GetComponent(fieldType) == null)
            {
                go.AddComponent(fieldType);
            }
            if (node.TryGetProperty("text", out JsonElement text))
            {
                var input = go.GetComponent<UI.InputField>();
                if (input != null)
                {
                    input.text = text.GetString();
                }
                else
                {
                    (go.GetComponent<UI.Text>() ?? go.AddComponent<UI.Text>()).text = text.GetString();
                }
            }
            if (node.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement child in children.EnumerateArray())
                {
                    Node(child, "GameObject", null, go.transform, depth, refs);
                }
            }
            if (node.TryGetProperty("fields", out JsonElement fields))
            {
                foreach (JsonProperty p in fields.EnumerateObject())
                {
                    SetField(go, p.Name, p.Value, depth, refs);
                }
            }
            FillBlanks(go, depth);
            return go;
        }

        private static void SetField(GameObject go, string fieldName, JsonElement value, int depth, List<Action> refs)
        {
            foreach (Component c in go.m_Components)
            {
                // a stand-in widget's state is named like the engine's own (m_Content), so "content" finds it too
                FieldInfo f = Object.SerializedFields(c.GetType()).FirstOrDefault(x => x.Name == fieldName || x.Name == "m_" + char.ToUpper(fieldName[0]) + fieldName.Substring(1));
                if (f != null)
                {
                    if (value.ValueKind == JsonValueKind.Object && value.TryGetProperty("ref", out JsonElement path))
                    {
                        refs.Add(() => f.SetValue(c, As((go.transform.Find(path.GetString())
                            ?? throw new InvalidOperationException("View ref '" + path.GetString() + "' not found under '" + go.name + "'")).gameObject, f.FieldType)));
                    }
                    else
                    {
                        f.SetValue(c, Value(value, f.FieldType, fieldName, go.transform, depth, refs));
                    }
                    return;
                }
            }
            throw new InvalidOperationException("View object '" + go.name + "' has no serialized field '" + fieldName + "'");
        }

        private static object Value(JsonElement value, Type type, string name, Transform parent, int depth, List<Action> refs)
        {
            Type element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            if (element != null && value.ValueKind == JsonValueKind.Object && value.TryGetProperty("length", out JsonElement length))
            {
                return Collection(type, element, Enumerable.Range(0, length.GetInt32()).Select(i => Blank(element, name + i, parent, depth)).ToList());
            }
            if (element != null && value.ValueKind == JsonValueKind.Array)
            {
                var items = value.EnumerateArray().Select((v, i) => Value(v, element, name + i, parent, depth, refs)).ToList();
                return Collection(type, element, items);
            }
            if (value.ValueKind == JsonValueKind.Object)
            {
                return As(Node(value, name, type, parent, 0, refs), type);
            }
            if (value.ValueKind == JsonValueKind.Array)
            {
                float[] v = value.EnumerateArray().Select(x => x.GetSingle()).ToArray();
                return type == typeof(Vector2) ? new Vector2(v[0], v[1]) : type == typeof(Color) ? new Color(v[0], v[1], v[2], v.Length > 3 ? v[3] : 1f) : (object)new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0f);
            }
            if (type == typeof(string))
            {
                return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
            }
            if (type.IsEnum)
            {
                return value.ValueKind == JsonValueKind.String ? Enum.Parse(type, value.GetString()) : Enum.ToObject(type, value.GetInt64());
            }
            if (type == typeof(bool))
            {
                return value.GetBoolean();
            }
            return Convert.ChangeType(value.GetDouble(), type, CultureInfo.InvariantCulture);
        }

        private static object Collection(Type type, Type element, List<object> items)
        {
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(element, items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    array.SetValue(items[i], i);
                }
                return array;
            }
            var list = (IList)Activator.CreateInstance(type);
            items.ForEach(i => list.Add(i));
            return list;
        }

        // unmentioned serialized fields: objects of the declared type as children named after the field; collections empty
        private static void FillBlanks(GameObject go, int depth)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                foreach (FieldInfo f in Object.SerializedFields(c.GetType()))
                {
                    Type t = f.FieldType;
                    if (f.GetValue(c) != null)
                    {
                        continue;
                    }
                    // Unassigned object references are filled with made-up child objects here,
                    // down to MaxBlankDepth levels, whereas Unity leaves a reference that a prefab
                    // does not set as null.
                    if ((t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) && depth < MaxBlankDepth)
                    {
                        f.SetValue(c, Blank(t, f.Name, go.transform, depth + 1));
                    }
                    else if (t.IsArray)
                    {
                        f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                    }
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        f.SetValue(c, Activator.CreateInstance(t));
                    }
                }
            }
        }

        private static object Blank(Type type, string name, Transform parent, int depth)
        {
            var go = new GameObject(name, false);
            go.transform.Attach(parent);
            if (typeof(Component).IsAssignableFrom(type) && !typeof(Transform).IsAssignableFrom(type))
            {
                go.AddComponent(type);
            }
            FillBlanks(go, depth);
            return As(go, type);
        }

        private static object As(GameObject go, Type type)
        {
            return type == typeof(GameObject) ? go : (object)go.GetComponent(type);
        }

        private static Type FindType(string name)
        {
            if (!s_Types.TryGetValue(name, out Type type))
            {
                var types = AssemblyLoadContext.GetLoadContext(typeof(Resources).Assembly).Assemblies.SelectMany(a =>
                {
                    try
                    {
                        return a.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        return e.Types.Where(t => t != null).ToArray();
                    }
                }).Where(t => typeof(Component).IsAssignableFrom(t)).ToList();
                type = types.FirstOrDefault(t => t.FullName == name) ?? types.FirstOrDefault(t => t.Name == name)
                    ?? throw new InvalidOperationException("View names unknown component type '" + name + "'");
                s_Types[name] = type;
            }
            return type;
        }
    }
}
