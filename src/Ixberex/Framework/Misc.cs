using System;
using System.Collections.Generic;
using SydaTia.Game;
using UnityEngine;

namespace Ixberex
{
    // Base of the world-UI pieces (pops, guide hand).
    public class WorldUIBindPos : MonoBehaviour
    {
    }

    // Marks a button with the press animation; the game only switches it on and off.
    public class PopButton : MonoBehaviour
    {
    }

    public class IUListItemView : MonoBehaviour
    {
    }

    public interface IUINodeFinder
    {
        Transform FindNode(bool search);
    }

    // A list of cells cloned from a template under the content, each drawn by the renderer.
    public class USimpleListView : MonoBehaviour
    {
        [SerializeField] private Transform m_Content;
        [SerializeField] private GameObject m_CellTemplate;

        private Action<Transform, int> m_Renderer;
        private List<Transform> m_Cells = new List<Transform>();

        public void SetCellRenderer(Action<Transform, int> renderer)
        {
            m_Renderer = renderer;
        }

        public void SetDataCount(int count)
        {
            m_CellTemplate.SetActive(false);
            while (m_Cells.Count < count)
            {
                m_Cells.Add(Instantiate(m_CellTemplate, m_Content).transform);
            }
            for (int i = 0; i < m_Cells.Count; i++)
            {
                m_Cells[i].gameObject.SetActive(i < count);
                if (i < count)
                {
                    m_Renderer(m_Cells[i], i);
                }
            }
        }
    }

    public class FloatMessage : TSingleton<FloatMessage>
    {
        // Printed, and shown as the bottom toast.
        public void ShowMsg(string msg)
        {
            Log.i("FloatMessage: " + msg);
            TSingleton<TipsMgr>.S.ShowTipsMsg(TipsType.TxtBottom, msg);
        }
    }
}
