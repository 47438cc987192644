// Plain stand-in for the ad service: a shown ad always reports shown and rewarded, on a later frame.
using System;
using UnityEngine;

namespace Ixberex
{
    public class AdDisplayer
    {
        private string m_PlacementID;
        private Action<bool, bool, bool, string> m_Callback;

        public static AdDisplayer Builder()
        {
            return new AdDisplayer();
        }

        public AdDisplayer SetPlacementID(string placementID)
        {
            m_PlacementID = placementID;
            return this;
        }

        public AdDisplayer SetOnAdShowResultCallback(Action<bool, bool, bool, string> callback)
        {
            m_Callback = callback;
            return this;
        }

        public AdDisplayer SetForceShow(bool force)
        {
            return this;
        }

        public void Show(string tag)
        {
            Debug.Log(string.Format("[Ad] show {0} ({1})", m_PlacementID, tag));
            if (m_Callback != null)
            {
                EngineHost.Post(() => m_Callback(true, true, false, m_PlacementID));
            }
        }
    }
}
