// Stand-in for the Unity engine: Object (names, destroyed-equals-null, Instantiate that clones object trees, Destroy at frame end).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
#pragma warning disable 660, 661
    public class Object
    {
        private string m_Name;
        internal bool m_Destroyed;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.m_Destroyed;
            bool bNull = (object)b == null || b.m_Destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object exists)
        {
            return exists != null;
        }

        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                EngineHost.QueueDestroy(obj);
            }
        }

        /// <summary>
        /// Does nothing in this stub, unlike Unity, which keeps the target alive when a new scene
        /// loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            return EngineHost.s_Objects.Where(go => go.IsLive).Select(go => go.GetComponent(type)).FirstOrDefault(c => c != null);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent);
        }

        public static Object Instantiate(Object original)
        {
            return Instantiate(original, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            var comp = original as Component;
            var source = comp != null ? comp.gameObject : original as GameObject;
            if (source == null)
            {
                // An object that is neither a component nor a game object is copied shallowly
                // here, so its reference fields stay shared with the original, unlike Unity, which
                // copies its serialized data.
                var copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(source, map, null);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component src && !(src is Transform))
                {
                    foreach (FieldInfo f in SerializedFields(src.GetType()))
                    {
                        f.SetValue(pair.Value, Remap(f.GetValue(src), map));
                    }
                }
            }
            if (parent != null)
            {
                clone.transform.Attach(parent);
            }
            // the clone stays dormant (no messages) until it is complete, then wakes like a new scene object
            clone.m_Asset = false;
            EngineHost.SyncTree(clone);
            return comp != null ? map[comp] : clone;
        }

        private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, Transform parent)
        {
            var go = new GameObject(src.name, parent == null);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.layer = src.layer;
            if (parent != null)
            {
                go.transform.Attach(parent);
            }
            go.transform.CopyLocal(src.transform);
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.m_Components.Skip(1))
            {
                map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            }
            foreach (Transform child in src.transform)
            {
                CloneTree(child.gameObject, map, go.transform);
            }
            return go;
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case UnityEventBase e:
                    // Events come back empty in this stub, whereas Unity copies their serialized
                    // persistent listeners to the clone.
                    return Activator.CreateInstance(e.GetType());
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                    {
                        array.SetValue(Remap(a.GetValue(i), map), i);
                    }
                    return array;
                case IList list when list.GetType().IsGenericType && list.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var copy = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list)
                    {
                        copy.Add(Remap(item, map));
                    }
                    return copy;
                default:
                    return value;
            }
        }

        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        // fields the engine serializes: public or [SerializeField], not [NonSerialized], not readonly, through base classes
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (!s_Fields.TryGetValue(type, out FieldInfo[] fields))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                {
                    list.AddRange(t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))
                            && !typeof(Delegate).IsAssignableFrom(f.FieldType)));
                }
                s_Fields[type] = fields = list.ToArray();
            }
            return fields;
        }
    }
#pragma warning restore 660, 661

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
