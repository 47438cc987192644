/*
 * Plays a short prize pop. The show image scales up, then every coin item is shown with a value
 * and a random vertical start, and the image shrinks away after a delay. The last coin is larger
 * and is placed near the bottom. An external click is forwarded to one coin, and the panel closes
 * itself when the get-prop dialog closes. All coins are hidden again on close.
 */
using DG.Tweening;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    public class CreditPopPrizePanel : AbstractPanel
    {
        [SerializeField] private Image m_ImgShow;
        [SerializeField] private CreditPopPrizeItemBase[] m_Coins;
        int m_PopCount = 5;
        protected override void OnUIInit()
        {
        }

        protected override void OnPanelOpen(params object[] args)
        {
            this.RegisterEvent(SDKEventID.OnMixViewViewClicked, OnMixViewViewClicked);
            this.RegisterEvent(CreditEventID.OnCreditGetPropClosed, OnGetPropClosed);
            // Running tweens are killed without completing them and the scale is reset to zero.
            // This lets a reopen restart the pop cleanly even while a previous shrink is still
            // playing.
            m_ImgShow.transform.DOKill(false);
            m_ImgShow.transform.localScale = Vector3.zero;
            m_ImgShow.transform.DOScale(Vector3.one, 0.2f).OnComplete(() =>
            {
                for (int i = 0; i < m_Coins.Length; i++)
                {
                    if (i < m_Coins.Length - 1) 
                    {
                        // Every coin except the last is shown with RandomHelper.Range(1, 4). It
                        // keeps its current x and takes a random y between -500 and -50.
                        m_Coins[i].Show(RandomHelper.Range(1, 4));
                        m_Coins[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(m_Coins[i].rectTransform().anchoredPosition.x, RandomHelper.Range(-500f, -50f));
                    }
                    else
                    {
                        // The last coin always shows 15, at a random x between -200 and 200 and a
                        // fixed y of -685.
                        m_Coins[i].Show(15);
                        m_Coins[i].rectTransform().anchoredPosition = new Vector3(RandomHelper.Range(-200f, 200f), -685);
                    }
                }

                // The image grows for 0.2 s and then waits 2.3 s, so it starts shrinking about 2.5
                // s after opening.
                m_ImgShow.transform.DOScale(Vector3.zero, 0.2f).SetDelay(2.3f);
            });
        }

        protected override void OnClose()
        {
            base.OnClose();
            for (int i = 0; i < m_Coins.Length; i++)
            {
                m_Coins[i].Hide();
            }
        }
        private void OnMixViewViewClicked(int key, params object[] args)
        {
            // With the default m_PopCount of 5, this clicks the coin at index 4.
            m_Coins[m_PopCount - 1].OnClickCoin();
        }
        private void OnGetPropClosed(int key,params object[] args)
        {
            CloseSelfPanel();
        }
        // 在 大屏手机 下 要根据 屏幕的尺寸 去 适配 左下角元素  
        private float AppropDifferScreenY(float y) // 屏幕尺寸  适配问题
        {
            // On screens more than twice as tall as they are wide, the panel root's top offset is
            // subtracted first. The result is then scaled by screen width over reference width and
            // truncated: y = 100 on a 1080-wide screen with a 720 reference gives 150.
            if (Screen.height * 1f / Screen.width > 2f)
            {
                // 获取  屏幕 和 RefrenceChootRect 的 差值
                RectTransform panelRootRect = TMonoSingleton<UIMgr>.S.uiRoot.panelRoot.GetComponent<RectTransform>();
                y -= (int)panelRootRect.offsetMax.y;
            }

            // 获取 屏幕 和 参考 分辨率 的比例
            var scaler = TMonoSingleton<UIMgr>.S.uiRoot.rootCanvas.GetComponent<CanvasScaler>();
            float scaleValue = Screen.width * 1f / scaler.referenceResolution.x;

            return (int)(y * scaleValue);
        }
    }
}
