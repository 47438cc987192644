// Plain stand-in for the share service: what would be shared is printed.
using UnityEngine;

namespace Ixberex
{
    public class SocialMgr : TSingleton<SocialMgr>
    {
        public void ShareTextWithURL(string title, string desc, string url)
        {
            Debug.Log(string.Format("[Share] {0} - {1} {2}", title, desc, url));
        }
    }
}
