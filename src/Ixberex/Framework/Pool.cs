/*
 * Keeps named pools of inactive GameObject clones, with a component that sends particle effects
 * back to their pool when they finish, plus thin Resources loaders. AddPool creates a pool and its
 * root object under the manager. Allocate pops a free clone or makes a new one. Recycle parks a
 * clone under its pool's root, finding the pool by the clone's name, which Create sets.
 * ParticleCtrller starts timing its object each time it is enabled and calls Recycle when the time
 * runs out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
    public class GameObjectPoolMgr : TMonoSingleton<GameObjectPoolMgr>
    {
        private class Pool
        {
            public GameObject prefab;
            public Transform root;
            /// <summary>
            /// Limits only how many inactive clones are kept. Allocate can hand out any number of
            /// clones.
            /// </summary>
            public int maxCount;
            public Stack<GameObject> free = new Stack<GameObject>();
        }

        private Dictionary<string, Pool> m_Pools = new Dictionary<string, Pool>();

        public void AddPool(string poolName, GameObject prefab, int maxCount, int initCount)
        {
            // A second AddPool with the same name keeps the first pool and ignores the new prefab
            // and counts.
            if (m_Pools.ContainsKey(poolName))
            {
                return;
            }
            Pool pool = new Pool() { prefab = prefab, maxCount = maxCount };
            pool.root = new GameObject(poolName).transform;
            pool.root.SetParent(transform);
            m_Pools.Add(poolName, pool);
            for (int i = 0; i < initCount; i++)
            {
                // Pre-warms the pool by creating initCount clones and recycling them. Clones
                // beyond maxCount are destroyed at once.
                Recycle(Create(poolName, pool));
            }
        }

        // An active clone under the pool object, or null for an unknown pool.
        public GameObject Allocate(string poolName)
        {
            if (!m_Pools.TryGetValue(poolName, out Pool pool))
            {
                return null;
            }
            GameObject obj = pool.free.Count > 0 ? pool.free.Pop() : Create(poolName, pool);
            obj.SetActive(true);
            return obj;
        }

        // Objects are returned to their pool by name; others are destroyed.
        public void Recycle(GameObject obj)
        {
            // The pool is found by the object's name, so an allocated clone that gets renamed is
            // destroyed instead of pooled.
            m_Pools.TryGetValue(obj.name, out Pool pool);
            // An object that is already in the free stack is left alone, so recycling it twice
            // does not push it twice.
            if (pool != null && pool.free.Contains(obj))
            {
                return;
            }
            if (pool == null || pool.free.Count >= pool.maxCount)
            {
                Destroy(obj);
                return;
            }
            obj.SetActive(false);
            obj.transform.SetParent(pool.root);
            pool.free.Push(obj);
        }

        private static GameObject Create(string poolName, Pool pool)
        {
            GameObject obj = Instantiate(pool.prefab, pool.root);
            // Without this name the clone would carry Unity's "(Clone)" suffix, match no pool, and
            // be destroyed by Recycle.
            obj.name = poolName;
            return obj;
        }
    }

    // Sends its pooled effect back when the particles are over.
    public class ParticleCtrller : MonoBehaviour
    {
        public Action overCallback;
        private float m_MaxTime;
        private float m_Time;
        private bool m_Useful = true;

        private void OnEnable()
        {
            // Every enable, including each Allocate from the pool, restarts the timer with the
            // particles' own length.
            ResetMaxTimeUseful(-1);
        }

        // Keeps the effect until ResetMaxTimeUseful.
        public void SetMaxTimeUseless()
        {
            m_Useful = false;
        }

        // A negative time takes the particles' own length.
        public void ResetMaxTimeUseful(float maxTime)
        {
            m_Useful = true;
            m_Time = 0f;
            m_MaxTime = maxTime < 0 ? ParticleLength() : maxTime;
        }

        /// <summary>
        /// Returns -1 when any system loops. Otherwise it returns the longest start delay plus the
        /// larger of duration and start lifetime, so delay 0.5, duration 1 and lifetime 2 give 2.5.
        /// </summary>
        private float ParticleLength()
        {
            float length = 0f;
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
            {
                if (ps.main.loop)
                {
                    return -1f;
                }
                length = Mathf.Max(length, ps.main.startDelayMultiplier + Mathf.Max(ps.main.duration, ps.main.startLifetimeMultiplier));
            }
            return length;
        }

        private void Update()
        {
            // A looping system (length -1) stays until recycled by its user.
            if (!m_Useful || m_MaxTime < 0)
            {
                return;
            }
            m_Time += Time.deltaTime;
            if (m_Time < m_MaxTime)
            {
                return;
            }
            m_Useful = false;
            // The callback is taken and cleared before it runs. It fires once, and the next user
            // of the pooled object starts with no callback.
            Action callback = overCallback;
            overCallback = null;
            callback?.Invoke();
            // Goes through the pool manager, which destroys the object when its name matches no
            // pool.
            GameObjectPoolMgr.S.Recycle(gameObject);
        }
    }

    public class ResLoader
    {
        public static ResLoader Allocate(string name)
        {
            return new ResLoader();
        }

        public T LoadSync<T>(string path) where T : UnityEngine.Object
        {
            // Loads from a Resources folder and returns null when nothing of type T is at the
            // path.
            return Resources.Load<T>(path);
        }
    }

    public class SpritesHandler
    {
        // Missing art comes back from the engine as a blank sprite with the name.
        public Sprite FindSprite(string spriteName)
        {
            return Resources.Load<Sprite>(spriteName);
        }
    }
}
