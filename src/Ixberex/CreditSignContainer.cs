/*
 * Keeps the sign-in item views under this object in step with sign events. InitItems collects the
 * child items and subscribes through the holding panel, so the subscription is tied to that panel.
 * It then refreshes the views at once.
 */
using Ixberex;
using UnityEngine;

namespace Ixberex
{
    public class CreditSignContainer : MonoBehaviour
    {
        private CreditSignItemBase[] m_SignViews;
        private AbstractPanel m_HoldingPanel;

        private int m_SignId = 0;

        public void InitItems(AbstractPanel panel)
        {
            m_HoldingPanel = panel;

            m_SignViews = GetComponentsInChildren<CreditSignItemBase>();
            panel.RegisterEvent(CreditEventID.OnCreditDoSign, UpdateItems);

            UpdateItems(0);
        }

        void UpdateItems(int key,params object[] args)
        {
            for (int i = 0; i < m_SignViews.Length; i++)
            {
                // Each view receives its index among the found children, so its slot follows its
                // position in the hierarchy.
                m_SignViews[i].SetView(i);
            }
        }
    }
}
