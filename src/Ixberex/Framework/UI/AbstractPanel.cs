/*
 * Base classes for UI panels that UIMgr drives. The manager sets the key and flags, calls
 * InitPanel once when it creates a panel, OpenPanel on every open, and ClosePanel once on close.
 * Events added through RegisterEvent are unregistered when the panel closes. AbstractAnimPanel
 * shrinks to zero over 0.2 s before closing, and undoes the shrink if it is opened again.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Ixberex
{
    public class AbstractPanel : MonoBehaviour
    {
        /// <summary>
        /// UIMgr sets these: the key the panel was opened with, whether it was ever opened as top,
        /// whether it is closed, its owner panel, and its depend panels.
        /// </summary>
        internal (Type, int) m_Key;
        internal bool m_IsTop;
        internal bool m_Closed;
        internal AbstractPanel m_Owner;
        internal List<AbstractPanel> m_Depends = new List<AbstractPanel>();
        private List<Action> m_UnRegisters = new List<Action>();

        /// <summary>
        /// In UIMgr's sort a higher value goes above a lower one, before the top flag and opening
        /// order are considered.
        /// </summary>
        public virtual int sortIndex
        {
            get { return 0; }
        }

        protected virtual void OnUIInit()
        {
        }

        protected virtual void OnOpen()
        {
        }

        protected virtual void OnPanelOpen(params object[] args)
        {
        }

        protected virtual void OnClose()
        {
        }

        // Base: the key is not taken, so it goes on to the panel below.
        public virtual BackKeyCodeResult OnBackKeyDown()
        {
            return BackKeyCodeResult.NOT_PROCESS;
        }

        internal bool TakesBackKey()
        {
            // True only when a subclass overrides OnBackKeyDown. GetBackPanelSum counts panels for
            // which this holds.
            return GetType().GetMethod("OnBackKeyDown").DeclaringType != typeof(AbstractPanel);
        }

        internal void InitPanel()
        {
            // Only a newly created panel gets OnUIInit and OnOpen. A panel that is opened again
            // gets only OnPanelOpen.
            OnUIInit();
            OnOpen();
        }

        internal void OpenPanel(object[] args)
        {
            OnPanelOpen(args);
        }

        internal void ClosePanel()
        {
            OnClose();
            // Runs after OnClose, so event handlers are still registered while OnClose runs.
            foreach (Action unRegister in m_UnRegisters)
            {
                unRegister();
            }
            m_UnRegisters.Clear();
        }

        protected void OpenDependPanel<T>(T uiID) where T : IConvertible
        {
            TMonoSingleton<UIMgr>.S.OpenDependPanel(this, UIDataTable.Key(uiID));
        }

        protected void CloseSelfPanel()
        {
            TMonoSingleton<UIMgr>.S.ClosePanel(this);
        }

        public void RegisterEvent<T>(T key, OnEvent fun) where T : IConvertible
        {
            TSingleton<EventSystem>.S.Register(key, fun);
            // The closure keeps key and fun, so exactly this pair is removed at close.
            m_UnRegisters.Add(() => TSingleton<EventSystem>.S.UnRegister(key, fun));
        }

        public Sprite FindSprite(string spriteName)
        {
            return Resources.Load<Sprite>(spriteName);
        }
    }

    public class AbstractAnimPanel : AbstractPanel
    {
        // Opened again while hiding: the hide is cancelled and the panel shown whole.
        protected override void OnPanelOpen(params object[] args)
        {
            transform.DOKill();
            transform.localScale = Vector3.one;
        }

        protected void HideSelfWithAnim()
        {
            transform.DOKill();
            // DOKill stops an earlier hide first, so only one OnComplete fires and only one close
            // is requested.
            transform.DOScale(0f, 0.2f).OnComplete(OnPanelHideComplete);
        }

        protected virtual void OnPanelHideComplete()
        {
            CloseSelfPanel();
        }
    }

    public class MaskPanel : AbstractPanel
    {
    }
}
