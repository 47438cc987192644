// Stand-in for the Unity engine: the player loop (frames, messages to behaviours, end-of-frame destroys), driven by a host program or tests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        private static readonly List<Object> s_ToDestroy = new List<Object>();
        private static readonly List<Action> s_Posted = new List<Action>();
        private static HashSet<KeyCode> s_Pressed = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        public static bool QuitRequested { get; set; }

        public static void Post(Action action)
        {
            lock (s_Posted)
            {
                s_Posted.Add(action);
            }
        }

        public static void PressKey(KeyCode key)
        {
            lock (s_Posted)
            {
                s_Pressed.Add(key);
            }
        }

        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            Action[] posted;
            lock (s_Posted)
            {
                posted = s_Posted.ToArray();
                s_Posted.Clear();
                s_KeysDown = s_Pressed;
                s_Pressed = new HashSet<KeyCode>();
            }
            foreach (Action action in posted)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (b.m_EnableSent && !b.m_Started)
                {
                    b.m_Started = true;
                    Send(b, "Start");
                }
            }
            Each("Update");
            DG.Tweening.DOTween.Tick(Time.deltaTime);
            Each("LateUpdate");
            while (s_ToDestroy.Count > 0)
            {
                Object[] list = s_ToDestroy.ToArray();
                s_ToDestroy.Clear();
                foreach (Object o in list)
                {
                    DestroyNow(o);
                }
            }
            s_KeysDown = new HashSet<KeyCode>();
        }

        public static void SendPause(bool pause)
        {
            Broadcast("OnApplicationPause", pause);
        }

        public static void SendFocus(bool focus)
        {
            Broadcast("OnApplicationFocus", focus);
        }

        public static void SendQuit()
        {
            Broadcast("OnApplicationQuit");
        }

        private static void Broadcast(string message, params object[] args)
        {
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (b.gameObject.IsLive)
                {
                    Send(b, message, args);
                }
            }
        }

        private static void Each(string message)
        {
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Started && b.m_EnableSent)
                {
                    Send(b, message);
                }
            }
        }

        // message methods are found like the engine does: by name, private ones included, on the script's class or its bases
        private static void Send(Behaviour b, string message, params object[] args)
        {
            if (!(b is MonoBehaviour))
            {
                return;
            }
            Type type = b.GetType();
            if (!s_Methods.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                }
                s_Methods[(type, message)] = method;
            }
            try
            {
                method?.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        // brings a behaviour's Awake/OnEnable/OnDisable state in line with its object's active state and `enabled`
        internal static void Sync(Behaviour b)
        {
            if (!b.m_Awoken && !b.m_Destroyed && b.gameObject.IsLive)
            {
                b.m_Awoken = true;
                s_Behaviours.Add(b);
                Send(b, "Awake");
            }
            bool on = b.m_Awoken && !b.m_Destroyed && b.enabled && b.gameObject.IsLive;
            if (on != b.m_EnableSent)
            {
                b.m_EnableSent = on;
                Send(b, on ? "OnEnable" : "OnDisable");
            }
        }

        internal static void SyncTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is Behaviour b)
                {
                    Sync(b);
                }
            }
            foreach (Transform child in go.transform)
            {
                SyncTree(child.gameObject);
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!s_ToDestroy.Contains(obj))
            {
                s_ToDestroy.Add(obj);
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform)
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component c in go.m_Components.ToArray())
                {
                    Dispose(c);
                }
                go.transform.Attach(null);
                go.m_Destroyed = true;
                s_Objects.Remove(go);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform is silently ignored here, whereas Unity refuses it with a
                // logged error that says to destroy the GameObject instead.
                if (!(c is Transform))
                {
                    Dispose(c);
                    c.gameObject.m_Components.Remove(c);
                }
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        private static void Dispose(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.m_EnableSent)
                {
                    b.m_EnableSent = false;
                    Send(b, "OnDisable");
                }
                if (b.m_Awoken)
                {
                    Send(b, "OnDestroy");
                    s_Behaviours.Remove(b);
                }
            }
            c.m_Destroyed = true;
        }
    }
}
