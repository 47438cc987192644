/*
 * Sends events keyed by enum values to registered OnEvent handlers, and forwards log messages to
 * Unity's Debug log. Handlers are stored under the pair of the key's generic type and its integer
 * value. Send calls the handlers for that pair with the integer and the given parameters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
    public delegate void OnEvent(int key, params object[] param);

    public class EventSystem : TSingleton<EventSystem>
    {
        // Keyed by enum type and value, so equal values of different enums never collide.
        private Dictionary<(Type, int), List<OnEvent>> m_Handlers = new Dictionary<(Type, int), List<OnEvent>>();

        /// <summary>
        /// A handler that is already in the list is not added again, so registering it twice still
        /// calls it once per Send.
        /// </summary>
        public void Register<T>(T key, OnEvent fun) where T : IConvertible
        {
            var k = (typeof(T), Convert.ToInt32(key));
            if (!m_Handlers.TryGetValue(k, out List<OnEvent> list))
            {
                list = new List<OnEvent>();
                m_Handlers[k] = list;
            }
            if (!list.Contains(fun))
            {
                list.Add(fun);
            }
        }

        public void UnRegister<T>(T key, OnEvent fun) where T : IConvertible
        {
            if (m_Handlers.TryGetValue((typeof(T), Convert.ToInt32(key)), out List<OnEvent> list))
            {
                list.Remove(fun);
            }
        }

        /// <summary>
        /// Does nothing when no handler was ever registered for this key.
        /// </summary>
        public void Send<T>(T key, params object[] param) where T : IConvertible
        {
            int id = Convert.ToInt32(key);
            if (!m_Handlers.TryGetValue((typeof(T), id), out List<OnEvent> list))
            {
                return;
            }
            // A copy, as handlers may register or unregister while the event is sent.
            foreach (OnEvent fun in list.ToArray())
            {
                // Skips a handler that an earlier handler removed during this Send. A handler
                // added during the Send is first called on the next Send.
                if (list.Contains(fun))
                {
                    fun(id, param);
                }
            }
        }
    }

    public static class Log
    {
        public static void i(object msg)
        {
            Debug.Log(msg);
        }

        public static void w(object msg)
        {
            Debug.LogWarning(msg);
        }

        public static void e(object msg)
        {
            Debug.LogError(msg);
        }
    }
}
