// Plain stand-in for the WeChat sign-in service: a login succeeds on a later frame with this device's
// id, kept in PlayerPrefs under "wxid_temp_save_key".
using System;
using UnityEngine;

namespace Ixberex
{
    public class WeShareMgr : TSingleton<WeShareMgr>
    {
        public static event Action<string> OnLoginSuccess;
        public static event Action<string> OnLoginCancle;
        public static event Action<string> OnLoginFailed;

        public void Init()
        {
        }

        public void Login(LoginType type)
        {
            string id = PlayerPrefs.GetString("wxid_temp_save_key");
            if (string.IsNullOrEmpty(id))
            {
                id = "wx_" + Guid.NewGuid().ToString("N");
                PlayerPrefs.SetString("wxid_temp_save_key", id);
                PlayerPrefs.Save();
            }
            EngineHost.Post(() => OnLoginSuccess?.Invoke(id));
        }
    }
}
