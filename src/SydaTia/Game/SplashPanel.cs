/*
 * Animated panel that shows a mixed-view ad bound to the "SplashMixView" slot when it opens. The
 * close button hides that ad, and the panel closes itself once the hide animation ends.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TaurusXAdSdk.Api;

namespace SydaTia.Game
{
    public class SplashPanel : AbstractAnimPanel
    {
        [SerializeField] AdMixViewView m_ADShow;
        [SerializeField] Button m_BtnClose;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnClose.onClick.AddListener(OnClickClose);
            m_ADShow.BindAdInterface("SplashMixView");
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            // The absolute anchored y of the ad placeholder is used, so a negative offset becomes
            // a positive pixel value.
            int y = Mathf.Abs((int)m_ADShow.GetComponent<RectTransform>().anchoredPosition.y);
            // x is half of 10% of the screen width, for example 54 on a 1080-wide screen, giving a
            // 5% left margin for the custom ad position.
            m_ADShow.ShowAd((int)(Screen.width * 0.1f / 2), y, AdPosition.Custom);
            TMonoSingleton<Timer>.S.Post2Really((count) =>
            {
              
            }, 20);
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }

        void OnClickClose()
        {
            HideSelfWithAnim();
            // The ad is hidden at the same time the panel's hide animation starts.
            m_ADShow.HideAd();
        }
    }
}
