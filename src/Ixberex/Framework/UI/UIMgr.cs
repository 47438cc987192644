/*
 * Opens, orders and closes panels made from prefabs under one UI root. An enum panel id becomes a
 * (type, int) key, and UIDataTable maps each key to a Resources path. CreatePanel instantiates
 * that prefab under the root's panel node, and Open keeps at most one live panel per key.
 * SortPanels sets the sibling order of the panel node, and the back key and GetBackPanelSum walk
 * that order from the top. Depend panels belong to an owner, sit right below it, and close with
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    public class UIMgr : TMonoSingleton<UIMgr>
    {
        private UIRoot m_UIRoot;
        private List<AbstractPanel> m_Panels = new List<AbstractPanel>();

        public UIRoot uiRoot
        {
            get
            {
                if (m_UIRoot == null)
                {
                    // Uses the UIRoot that registered itself in Awake, or creates one.
                    // AddComponent runs Awake at once on the new active object, so panelRoot
                    // exists when this returns.
                    m_UIRoot = UIRoot.s_Instance != null ? UIRoot.s_Instance : new GameObject("UIRoot").AddComponent<UIRoot>();
                }
                return m_UIRoot;
            }
        }

        public void OpenPanel<T>(T uiID, Action<AbstractPanel> listener = null, params object[] args) where T : IConvertible
        {
            Open(UIDataTable.Key(uiID), false, listener, args);
        }

        // Top panels stay above the panels opened with OpenPanel.
        public void OpenTopPanel<T>(T uiID, Action<AbstractPanel> listener = null, params object[] args) where T : IConvertible
        {
            Open(UIDataTable.Key(uiID), true, listener, args);
        }

        public AbstractPanel FindPanel<T>(T uiID) where T : IConvertible
        {
            var key = UIDataTable.Key(uiID);
            return m_Panels.Find(p => p.m_Key == key);
        }

        public void ClosePanelAsUIID<T>(T uiID) where T : IConvertible
        {
            AbstractPanel panel = FindPanel(uiID);
            if (panel != null)
            {
                ClosePanel(panel);
            }
        }

        public int GetBackPanelSum()
        {
            // Counts the open panels under the panel node, depend panels included, whose class
            // overrides OnBackKeyDown.
            return OpenPanelsFromTop().Count(p => p.TakesBackKey());
        }

        // Called by the start when the back key is pressed.
        public void OnBackKeyDown()
        {
            // The event is sent first. Panels are then asked from top to bottom until one returns
            // PROCESS_AND_BLOCK.
            TSingleton<EventSystem>.S.Send(EngineEventID.BackKeyDown);
            foreach (AbstractPanel panel in OpenPanelsFromTop())
            {
                // Destroy is deferred to the end of the frame, so a panel closed by an earlier
                // handler may still be listed. m_Closed makes sure it is skipped.
                if (!panel.m_Closed && panel.OnBackKeyDown() == BackKeyCodeResult.PROCESS_AND_BLOCK)
                {
                    return;
                }
            }
        }

        private void Open((Type, int) key, bool isTop, Action<AbstractPanel> listener, object[] args)
        {
            // A panel already open under this key is reused. It moves to the end of m_Panels, so
            // it sorts above panels with equal sortIndex and top flag, and it gets OnPanelOpen
            // with the new args.
            AbstractPanel panel = m_Panels.Find(p => p.m_Key == key);
            bool isNew = panel == null;
            if (isNew)
            {
                panel = CreatePanel(key);
                if (panel == null)
                {
                    return;
                }
            }
            m_Panels.Remove(panel);
            m_Panels.Add(panel);
            // A panel that was once opened as top stays top, even when it is later opened with
            // OpenPanel.
            panel.m_IsTop |= isTop;
            SortPanels();
            // Sorting happens before any hook runs. A new panel gets InitPanel then OpenPanel, a
            // reused one gets only OpenPanel, and the listener is called last.
            if (isNew)
            {
                panel.InitPanel();
            }
            panel.OpenPanel(args);
            listener?.Invoke(panel);
        }

        internal void OpenDependPanel(AbstractPanel owner, (Type, int) key)
        {
            // An owner has at most one depend panel per key. Asking again does nothing, not even
            // OnPanelOpen.
            if (!owner.m_Depends.Exists(p => p.m_Key == key))
            {
                AbstractPanel panel = CreatePanel(key);
                if (panel == null)
                {
                    return;
                }
                // Depend panels are kept only in their owner's list and never in m_Panels, so
                // FindPanel and ClosePanelAsUIID do not find them.
                panel.m_Owner = owner;
                owner.m_Depends.Add(panel);
                SortPanels();
                panel.InitPanel();
                panel.OpenPanel(new object[0]);
            }
        }

        internal void ClosePanel(AbstractPanel panel)
        {
            if (panel.m_Closed)
            {
                return;
            }
            // Set before OnClose and before the depend panels close. A panel that asks to close
            // itself from those hooks hits the check above and returns at once.
            panel.m_Closed = true;
            m_Panels.Remove(panel);
            if (panel.m_Owner != null)
            {
                panel.m_Owner.m_Depends.Remove(panel);
            }
            panel.ClosePanel();
            while (panel.m_Depends.Count > 0)
            {
                // Each recursive close removes that depend panel from this list through m_Owner,
                // so index 0 moves on until the list is empty.
                ClosePanel(panel.m_Depends[0]);
            }
            Destroy(panel.gameObject);
        }

        private AbstractPanel CreatePanel((Type, int) key)
        {
            string path = UIDataTable.GetPath(key);
            // A key missing from the table, or a path with no GameObject in Resources, logs an
            // error and returns null, and nothing opens.
            GameObject prefab = path == null ? null : Resources.Load(path) as GameObject;
            if (prefab == null)
            {
                Log.e("UIMgr: no panel for " + key.Item1.Name + " " + key.Item2 + " at " + path);
                return null;
            }
            GameObject obj = Instantiate(prefab, uiRoot.panelRoot);
            AbstractPanel panel = obj.GetComponent<AbstractPanel>();
            panel.m_Key = key;
            Log.i("UIMgr: opened " + path);
            return panel;
        }

        // Larger sortIndex above, then top panels, then the order of opening; depend panels right below their owner.
        private void SortPanels()
        {
            // OrderBy is stable, so panels with equal sortIndex and top flag keep their m_Panels
            // order, which is the order of last opening. False sorts before true, so top panels
            // end up above the rest.
            foreach (AbstractPanel panel in m_Panels.OrderBy(p => p.sortIndex).ThenBy(p => p.m_IsTop).ToList())
            {
                foreach (AbstractPanel depend in panel.m_Depends)
                {
                    depend.transform.SetAsLastSibling();
                }
                panel.transform.SetAsLastSibling();
            }
        }

        private List<AbstractPanel> OpenPanelsFromTop()
        {
            var panels = new List<AbstractPanel>();
            Transform root = uiRoot.panelRoot;
            // Walks the children from last to first, because the last sibling is drawn on top.
            for (int i = root.childCount - 1; i >= 0; i--)
            {
                AbstractPanel panel = root.GetChild(i).GetComponent<AbstractPanel>();
                if (panel != null && !panel.m_Closed)
                {
                    panels.Add(panel);
                }
            }
            return panels;
        }
    }

    public class UIRoot : MonoBehaviour
    {
        internal static UIRoot s_Instance;

        public Transform panelRoot { get; private set; }
        public Canvas rootCanvas { get; private set; }
        public Camera uiCamera { get; private set; }

        private void Awake()
        {
            s_Instance = this;
            rootCanvas = gameObject.AddComponent<Canvas>();
            // The canvas, scaler, camera and panel node are all built in code when the root wakes.
            // The scaler's reference resolution is 720 by 1280.
            gameObject.AddComponent<CanvasScaler>().referenceResolution = new Vector2(720, 1280);
            uiCamera = new GameObject("UICamera").AddComponent<Camera>();
            uiCamera.transform.SetParent(transform);
            panelRoot = new GameObject("PanelRoot").AddComponent<RectTransform>();
            panelRoot.SetParent(transform);
        }
    }

    public static class UIDataTable
    {
        private static bool s_ABMode;
        private static Dictionary<(Type, int), string> s_Paths = new Dictionary<(Type, int), string>();

        public static void SetABMode(bool abMode)
        {
            s_ABMode = abMode;
        }

        public static void AddPanelData<T>(T uiID, Type panelType, string prefabPath, bool flag) where T : IConvertible
        {
            // A later call for the same id replaces the stored path.
            s_Paths[Key(uiID)] = prefabPath;
        }

        internal static (Type, int) Key<T>(T uiID) where T : IConvertible
        {
            // GetType gives the runtime enum type, so a key matches only keys built from the same
            // enum. ToInt32 gives the member's numeric value.
            return (uiID.GetType(), uiID.ToInt32(null));
        }

        internal static string GetPath((Type, int) key)
        {
            s_Paths.TryGetValue(key, out string path);
            return path;
        }
    }
}
