/*
 * Shows the login choices: a platform login, a guest entry, and links to the user agreement and
 * privacy policy. Both entries require the agreement toggle to be on; otherwise a floating message
 * asks the player to agree first. The outcome is reported through the static OnLoginCallBack. It
 * passes true after a successful platform login, which also saves the returned info as wechatId,
 * and false for guest entry. Failure and cancel only show a message and leave the panel open.
 */
using DG.Tweening;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    public class CreditLoginPanel : AbstractPanel
    {
        /// <summary>
        /// Static, so it outlives any panel instance; subscribers stay attached until they remove
        /// themselves.
        /// </summary>
        public static event System.Action<bool> OnLoginCallBack = null;

        #region UI Variables

        [SerializeField] private Button m_BtnLogin;
        [SerializeField] private Toggle m_ToggleAgree;
        [SerializeField] private Button m_BtnTouristLogin;
        [SerializeField] private Button m_BtnPrivacy;
        [SerializeField] private Button m_BtnUser;

        #endregion
        #region UI Behaviours

        protected override void OnUIInit()
        {
            base.OnUIInit();

            m_BtnLogin.onClick.AddListener(OnBtnLoginClick);
            m_BtnTouristLogin.onClick.AddListener(OnBtnTouristClick);
            m_BtnPrivacy.onClick.AddListener(OnBtnPrivacyClick);
            m_BtnUser.onClick.AddListener(OnBtnUserClick);

            // Paired with the removals in OnClose.
            WeShareMgr.OnLoginSuccess += OnLoginSuccess;
            WeShareMgr.OnLoginCancle += OnLoginCancel;
            WeShareMgr.OnLoginFailed += OnLoginFailed;
        }
        

        protected override void OnPanelOpen(params object[] args)
        {

        }

        protected override void OnOpen()
        {
            base.OnOpen();
            // The login manager is initialised on each open, before the buttons can be pressed.
            TSingleton<WeShareMgr>.S.Init();
        }
        
        protected override void OnClose()
        {
            WeShareMgr.OnLoginSuccess -= OnLoginSuccess;
            WeShareMgr.OnLoginCancle -= OnLoginCancel;
            WeShareMgr.OnLoginFailed -= OnLoginFailed;
        }

        void OnBtnUserClick()
        {
            Application.OpenURL("http://www.pointsgame.example/links/happy_pig/user-agreement.html");
        }
        

        void OnBtnPrivacyClick()
        {
            Application.OpenURL("http://www.pointsgame.example/links/happy_pig/privacy-policy.html");
        }
        

        void OnBtnTouristClick()
        {
            // Guest entry skips the platform login and reports false directly.
            if (m_ToggleAgree.isOn)
            {
                if (OnLoginCallBack != null)
                {
                    OnLoginCallBack(false);
                }
            }
            else
            {
                TSingleton<FloatMessage>.S.ShowMsg("请先阅读并同意隐私权政策和用户协议");
            }
        }


        void OnBtnLoginClick()
        {
            if (m_ToggleAgree.isOn)
            {
                // The result comes back through the WeShareMgr events subscribed in OnUIInit.
                TSingleton<WeShareMgr>.S.Login(LoginType.Wechat);
            }
            else
            {
                TSingleton<FloatMessage>.S.ShowMsg("请先阅读并同意隐私权政策和用户协议");
            }
        }

        void OnLoginSuccess(string info)
        {
            // The success info is stored as wechatId and marked for saving before the callback
            // fires.
            DataClassHandler<CreditLocalData>.data.wechatId = info;
            DataClassHandler<CreditLocalData>.data.SetDataDirty();
            Log.e(">>>>>>" + info);
            
            if (OnLoginCallBack != null)
            {
                OnLoginCallBack(true);
            }
        }
        
        void OnLoginFailed(string info)
        {
            TSingleton<FloatMessage>.S.ShowMsg("微信登录失败，请重试");
        }
        
        void OnLoginCancel(string info)
        {
            TSingleton<FloatMessage>.S.ShowMsg("您已取消微信登录，登录游戏可提现");
        }

        #endregion
    }
}
