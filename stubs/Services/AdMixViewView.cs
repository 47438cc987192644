// Plain stand-in for the ad service's native ad view: showing and hiding are printed.
using TaurusXAdSdk.Api;
using UnityEngine;

namespace Ixberex
{
    public class AdMixViewView : MonoBehaviour
    {
        private string m_PlacementID;

        public void BindAdInterface(string placementID)
        {
            m_PlacementID = placementID;
        }

        public void ShowAd(int x, int y, AdPosition position = AdPosition.Custom)
        {
            Debug.Log(string.Format("[Ad] show view {0} at {1},{2} ({3})", m_PlacementID, x, y, position));
        }

        public void HideAd()
        {
            Debug.Log(string.Format("[Ad] hide view {0}", m_PlacementID));
        }
    }
}
