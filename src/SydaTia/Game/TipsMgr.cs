/*
 * Singleton that maps tip types to prefab names and, on first use, creates a pool for each tip
 * prefab found under UI/Panels/TipsPanel/. It forwards show and recycle requests to the
 * TipsMsgPanel. When that panel is not open, show requests open it and play the tip in the open
 * callback, while recycle requests do nothing.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class TipsMgr : TSingleton<TipsMgr>
    {
        /// <summary>
        /// Guards InitTipsPool so the pools are added only once, however often it is called.
        /// </summary>
        bool m_IsInitPool;

        public string GetNameByType(TipsType type)
        {
            // Unknown types log an error and get an empty name.
            string str = "";
            switch (type)
            {
                case TipsType.TxtBottom:
                    str = "TipsTxtBottom";
                    break;
                case TipsType.Waitting:
                    str = "TipsWaitting";
                    break;
                case TipsType.Back:
                    str = "TipsBack";
                    break;
                default:
                    Log.e("Local need to add the name of the generated   type = " + type);
                    break;
            }
            return str;
        }

        public override void OnSingletonInit()
        {
            InitTipsPool();
        }

        public void InitTipsPool()
        {
            if (m_IsInitPool)
            {
                return;
            }
            m_IsInitPool = true;
            GameObject TipsItem = null;
            // Each index from 0 to count-1 is cast to TipsType, which matches the enum only when
            // its values run consecutively from 0.
            for (int i = 0; i < System.Enum.GetValues(typeof(TipsType)).Length; i++)
            {
                // A missing prefab loads as null, and that type then gets no pool.
                TipsItem = Resources.Load("UI/Panels/TipsPanel/" + GetNameByType((TipsType)i)) as GameObject;
                if (TipsItem != null)
                {
                    // The pool is keyed by the same name that TipsMsgPanel.GetObjByName uses to
                    // allocate.
                    TMonoSingleton<GameObjectPoolMgr>.S.AddPool(GetNameByType((TipsType)i), TipsItem, 20, 5);
                }
            }
        }
        /// <summary>
        /// Stacks tips: every call adds another instance, even of a type that is already showing.
        /// </summary>
        public void ShowTipsMsg(params object[] msg)
        {
            TipsMsgPanel TipsMsgPanel = TMonoSingleton<UIMgr>.S.FindPanel(UIID.TipsMsgPanel) as TipsMsgPanel;
            if (TipsMsgPanel != null)
            {
                TipsMsgPanel.PlayTipsMsg(msg);
            }
            else
            {
                TMonoSingleton<UIMgr>.S.OpenPanel(UIID.TipsMsgPanel, (panel) =>
                {
                    TipsMsgPanel = panel as TipsMsgPanel;
                    TipsMsgPanel.PlayTipsMsg(msg);
                });
            }
        }

        /// <summary>
        /// Returns true only when the panel already existed and the tip played immediately. When
        /// the panel must be opened first, the tip plays later and the method returns false.
        /// </summary>
        public bool ShowSingleTipsMsg(params object[] msg)
        {
            TipsMsgPanel TipsMsgPanel = TMonoSingleton<UIMgr>.S.FindPanel(UIID.TipsMsgPanel) as TipsMsgPanel;
            if (TipsMsgPanel != null)
            {
                TipsMsgPanel.PlaySingleTipsMsg(msg);
                return true;
            }
            else
            {
                TMonoSingleton<UIMgr>.S.OpenPanel(UIID.TipsMsgPanel, (panel) =>
                {
                    TipsMsgPanel = panel as TipsMsgPanel;
                    TipsMsgPanel.PlaySingleTipsMsg(msg);
                });
            }
            return false;
        }

        /// <summary>
        /// Removes every showing tip of this type.
        /// </summary>
        public void Recycle(TipsType type)
        {
            TipsMsgPanel TipsMsgPanel = TMonoSingleton<UIMgr>.S.FindPanel(UIID.TipsMsgPanel) as TipsMsgPanel;
            if (TipsMsgPanel != null)
            {
                TipsMsgPanel.Recycle(type);
            }
        }

    }
}
