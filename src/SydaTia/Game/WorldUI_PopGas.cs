/*
 * Pooled, world-bound "+amount" popup. Show scales it in over 0.3 s, then it rises 20 units over
 * 0.5 s while its text and icon fade out after a 0.3 s delay. It recycles itself when the rise
 * ends.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Ixberex;

namespace SydaTia.Game
{
    public class WorldUI_PopGas : Ixberex.WorldUIBindPos
    {
        [SerializeField] private Image m_ImgGas;
        [SerializeField] private Text m_TxtGas;

        private void Awake()
        {
            transform.localScale = Vector3.zero;
        }

        public void Show(string str)
        {
            m_TxtGas.text = string.Format("+{0}", str);

            // Scale restarts at zero so every Show pops in, reused pool objects included.
            transform.localScale = Vector3.zero;

            m_TxtGas.DOKill();
            transform.DOKill();

            FadeUp();           
        }
        void FadeUp()
        {
            // Both alphas go back to 1 because the previous run left them at 0.
            m_TxtGas.DOFade(1f, 0.05f);
            m_ImgGas.DOFade(1f, 0.05f);
            transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                m_ImgGas.DOFade(0f, 0.2f).SetDelay(0.3f);
                m_TxtGas.DOFade(0f, 0.2f).SetDelay(0.3f);
                // The rise, not the fades, triggers Hide; the fades also finish at 0.5 s, together
                // with the rise.
                transform.DOLocalMoveY(transform.localPosition.y + 20, 0.5f).OnComplete(Hide);
            });
        }

        public void Hide()
        {
            transform.DOKill();
            TMonoSingleton<GameObjectPoolMgr>.S.Recycle(gameObject);
        }
    }
}
