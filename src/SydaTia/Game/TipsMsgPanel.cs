/*
 * Top-sorted panel that hosts every live tip. It allocates tip objects from the pool by type name,
 * parents them under m_Root, initialises them and tracks them in a list. Each frame while open, it
 * ticks every tip and closes itself once the list is empty, so the panel lives only while some tip
 * is showing. Tips leave the list through Recycle, which also returns them to the pool, and
 * closing the panel recycles any that remain.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
    public class TipsMsgPanel : AbstractPanel
    {
        [SerializeField] Transform m_Root;

        /// <summary>
        /// Created lazily by InitTipsMessage; OnUIInit and both play methods make sure it exists
        /// before use.
        /// </summary>
        List<TipsBase> m_TipsBase;
        /// <summary>
        /// Set by OnOpen and cleared by OnClose. Update does nothing while it is false, so the
        /// self-close cannot run before the panel is open.
        /// </summary>
        private bool m_IsOpen;

        public override int sortIndex
        {
            get
            {
                // A fixed large sort index places this panel above panels with lower values.
                return 20000101;
            }
        }

        protected override void OnUIInit()
        {
            if (m_TipsBase == null)
            {
                InitTipsMessage();
            }
        }
        protected override void OnOpen()
        {
            m_IsOpen = true;
        }
        protected override void OnClose()
        {
            m_IsOpen = false;
            CloseAllTipsShow();
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);

        }
        /// <summary>
        /// 同类型的 多次叠加
        /// </summary>
        /// <param name="args"></param>
        public void PlayTipsMsg(params object[] args)
        {
            if (args == null || args.Length == 0)
            {
                Log.e("args == null    or args.length ==1 ");
                return;
            }

            // Skipped while the application is quitting, so no pool objects are allocated during
            // shutdown.
            if (MonoSingleton.isApplicationQuit)
                return;
            if (m_TipsBase == null)
            {
                InitTipsMessage();
            }

            ShowMsg(args);
        }
        /// <summary>
        /// 一个类型的一个界面
        /// </summary>
        /// <param name="args"></param>
        public void PlaySingleTipsMsg(params object[] args)
        {
            if (args == null || args.Length == 0)
            {
                Log.e("args == null    or args.length ==1 ");
                return;
            }
            if (MonoSingleton.isApplicationQuit)
                return;
            if (m_TipsBase == null)
            {
                InitTipsMessage();
            }

            TipsType playType = (TipsType)(args[0]);
            // Matches by type only, so the first listed tip of that type is refreshed in place
            // rather than joined by a second copy.
            TipsBase lastTips = m_TipsBase.Find((t) => t.TipsItemType == playType);
            if (lastTips == null)
            {
                ShowMsg(args);
            }
            else
            {
                // The base Refresh only updates the owner and type; there is no Init reset and no
                // new pool allocation.
                lastTips.Refresh(this, args);
            }

        }

        void ShowMsg(params object[] args)
        {
            TipsType type = (TipsType)args[0];
            // When the pool returns nothing, GetObjByName logs it and the tip is skipped.
            GameObject tips = GetObjByName(type);
            if (tips)
            {
                tips.SetActive(true);
                TipsBase tipsbase = tips.GetComponent<TipsBase>();
                // Activated and parented before Init, so Init's transform reset is applied
                // relative to m_Root.
                tips.transform.SetParent(m_Root, true);
                tipsbase.Init(this, args);
                m_TipsBase.Add(tipsbase);
            }
        }

        void InitTipsMessage()
        {
            m_TipsBase = new List<TipsBase>();
            m_TipsBase.Clear();
        }

        public GameObject GetObjByName(TipsType type)
        {
            string name = TSingleton<TipsMgr>.S.GetNameByType(type);
            GameObject obj = TMonoSingleton<GameObjectPoolMgr>.S.Allocate(name);
            if (obj == null)
            {
                Log.e("obj==null   name = " + name);
            }
            return obj;
        }

        public void Recycle(TipsBase tipsBase)
        {
            // Tips not in the list are ignored, so recycling the same tip twice returns it to the
            // pool only once.
            if (m_TipsBase.Contains(tipsBase))
            {
                Remove(tipsBase);
            }
        }
        void Remove(TipsBase tipsBase)
        {
            m_TipsBase.Remove(tipsBase);
            TMonoSingleton<GameObjectPoolMgr>.S.Recycle(tipsBase.gameObject);
        }

        public void Recycle(TipsType tpye)
        {
            if (m_TipsBase != null)
            {
                // Walks backwards so removing an entry does not skip the one after it.
                for (int i = m_TipsBase.Count - 1; i >= 0; i--)
                {
                    if (m_TipsBase[i].TipsItemType == tpye)
                    {
                        Remove(m_TipsBase[i]);
                    }
                }
            }
        }

        private void Update()
        {
            if (!m_IsOpen)
                return;
            // Example: after the last tip fades out and recycles itself, the next Update finds
            // zero tips and closes the panel, leaving OnClose nothing to recycle.
            if (m_TipsBase.Count > 0)
            {
                for (int i = 0; i < m_TipsBase.Count; i++)
                {
                    m_TipsBase[i].Tick();
                }
            }
            else
            {
                CloseSelfPanel();
            }
        }
        public void CloseAllTipsShow()
        {
            if (m_TipsBase != null && m_TipsBase.Count > 0)
            {
                // Walks backwards because RecycleSelf removes each tip from this same list through
                // Recycle.
                for (int i = m_TipsBase.Count - 1; i >= 0; i--)
                {
                    m_TipsBase[i].RecycleSelf();
                }
            }
        }
    }
}
