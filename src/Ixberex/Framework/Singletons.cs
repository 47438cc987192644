/*
 * Creates singletons lazily on first access. TSingleton makes plain classes with new.
 * TMonoSingleton reuses a component already in the scene, or adds one to a new GameObject that
 * survives scene loads. Both store the instance before calling OnSingletonInit once, and
 * MonoSingleton records when the application is quitting.
 */
using UnityEngine;

namespace Ixberex
{
    public class TSingleton<T> where T : TSingleton<T>, new()
    {
        private static T m_Instance;

        public static T S
        {
            get
            {
                if (m_Instance == null)
                {
                    // Stored before the init, which may read S again.
                    m_Instance = new T();
                    m_Instance.OnSingletonInit();
                }
                return m_Instance;
            }
        }

        public virtual void OnSingletonInit()
        {
        }
    }

    public class MonoSingleton : MonoBehaviour
    {
        /// <summary>
        /// Static and shared by all derived singletons. It stays true once any of them receives
        /// OnApplicationQuit.
        /// </summary>
        public static bool isApplicationQuit { get; private set; }

        protected virtual void OnApplicationQuit()
        {
            isApplicationQuit = true;
        }
    }

    public class TMonoSingleton<T> : MonoSingleton where T : TMonoSingleton<T>
    {
        private static T m_Instance;

        public static T S
        {
            get
            {
                if (m_Instance == null)
                {
                    // A component already in the scene is used first. FindObjectOfType skips
                    // inactive objects by default.
                    T instance = FindObjectOfType<T>();
                    if (instance == null)
                    {
                        GameObject obj = new GameObject(typeof(T).Name);
                        // Only an instance created here survives scene loads. A found instance
                        // stays with its scene.
                        DontDestroyOnLoad(obj);
                        instance = obj.AddComponent<T>();
                    }
                    // Awake may already have read S and set it up.
                    if (m_Instance == null)
                    {
                        m_Instance = instance;
                        instance.OnSingletonInit();
                    }
                }
                return m_Instance;
            }
        }

        public virtual void OnSingletonInit()
        {
        }
    }
}
