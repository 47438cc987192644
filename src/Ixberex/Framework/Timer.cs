/*
 * Runs delayed and repeating callbacks from Update, each measured on game time or on real time
 * since startup. Post2Scale and Post2Really add an item that is due at now plus delay and return
 * an id for Cancel. Each frame Update fires the due items, counts their ticks and moves each due
 * time forward by the interval.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
    public class Timer : TMonoSingleton<Timer>
    {
        private class Item
        {
            public int id;
            public Action<int> callback;
            public float interval;
            public float next;
            /// <summary>
            /// Any repeat of 0 or below never ends the item, the same as -1.
            /// </summary>
            public int repeat;
            public int count;
            public bool real;
        }

        private List<Item> m_Items = new List<Item>();
        private int m_LastId;

        // Game (scaled) time; repeat -1 runs for ever; the callback gets the tick count 1, 2, ...
        public int Post2Scale(Action<int> callback, float delay, int repeatCount = 1)
        {
            return Add(callback, delay, repeatCount, false);
        }

        // Real (unscaled) time.
        public int Post2Really(Action<int> callback, float delay, int repeatCount = 1)
        {
            return Add(callback, delay, repeatCount, true);
        }

        public void Cancel(int id)
        {
            m_Items.RemoveAll(p => p.id == id);
        }

        private int Add(Action<int> callback, float delay, int repeat, bool real)
        {
            // Ids start at 1 and are never reused within one Timer.
            Item item = new Item() { id = ++m_LastId, callback = callback, interval = delay, repeat = repeat, real = real };
            // The first tick comes one delay after posting, and each later tick comes one delay
            // after that.
            item.next = Now(real) + delay;
            m_Items.Add(item);
            return item.id;
        }

        private static float Now(bool real)
        {
            return real ? Time.realtimeSinceStartup : Time.time;
        }

        private void Update()
        {
            // Iterates over a copy so callbacks can post or cancel timers. Timers posted during
            // this pass first run on the next frame.
            foreach (Item item in m_Items.ToArray())
            {
                bool first = true;
                // Catches up on ticks missed in a long frame; a zero interval ticks once a frame.
                while (m_Items.Contains(item) && Now(item.real) >= item.next && (first || item.interval > 0))
                {
                    first = false;
                    item.count++;
                    item.next += item.interval;
                    if (item.repeat > 0 && item.count >= item.repeat)
                    {
                        // The item is removed before its last callback runs, so it is gone even if
                        // that callback throws.
                        m_Items.Remove(item);
                    }
                    item.callback(item.count);
                }
            }
        }
    }
}
