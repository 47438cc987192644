/*
 * Pooled, world-bound coin bubble. Show pops it in from zero scale, then bobs it 10 units up and
 * down without end. The first click submits the reward to the daily drop-coin mission, reports the
 * pickup to DropCoinMgr and recycles the object. The click listener is added on enable and every
 * listener is removed on disable, matching activation by the pool.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Ixberex;

namespace SydaTia.Game
{
    public class WorldUI_PopCoin : Ixberex.WorldUIBindPos
    {
        [SerializeField] private Button m_BtnCoin;
        [SerializeField] private Text m_TxtGas;

        bool m_Clicked;
        int m_Reward;

        private void Awake()
        {
            transform.localScale = Vector3.zero;
        }

        void OnEnable()
        {
            m_BtnCoin.onClick.AddListener(OnClickCoin);
        }

        void OnDisable()
        {
            m_BtnCoin.onClick.RemoveAllListeners();
        }

        public void Show(int count)
        {
            m_Reward = count;
            // Reset on every Show because a pooled object keeps the flag from its last use.
            m_Clicked = false;
            m_TxtGas.text = string.Format("+{0}", count);

            transform.localScale = Vector3.zero;

            m_TxtGas.DOKill();
            transform.DOKill();

            // Brings the text alpha back to 1 within 0.05 s.
            m_TxtGas.DOFade(1f, 0.05f);

            transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                // The bob loop starts from wherever the pop ended. Yoyo with -1 loops forever
                // until Hide kills it.
                transform.DOLocalMove(transform.localPosition + Vector3.up * 10, 1f).SetLoops(-1, LoopType.Yoyo);
            });
        }

        public void Hide()
        {
            transform.DOKill();
            // Tweens are killed before recycling so the bob loop cannot move the object while it
            // sits in the pool.
            TMonoSingleton<GameObjectPoolMgr>.S.Recycle(gameObject);
        }

        void OnClickCoin()
        {
            // Blocks a second submission from repeated clicks before the object is recycled.
            if(m_Clicked)
            {
                return;
            }
            m_Clicked = true;
            TSingleton<CreditServerMgr>.S.MissionSubmit("daily_dropcoin", m_Reward);
            TSingleton<DropCoinMgr>.S.AddDropGetCount(this);
            Hide();
        }
    }
}
