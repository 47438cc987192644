// Plain stand-in for the ad service's manager: every placement has a native ad of a fixed width.
namespace Ixberex
{
    public class AdsMgr : TSingleton<AdsMgr>
    {
        public object GetAdInterfaceByPlacementID(string placementID)
        {
            return new AdMixAdInterface();
        }
    }
}
