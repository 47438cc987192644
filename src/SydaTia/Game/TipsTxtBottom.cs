/*
 * Text toast tip that shows the message given as the second argument. It slides its child up 200
 * units in 0.3 s, then, after a one-second delay, fades the text and background over 0.5 s. It
 * recycles itself when the background fade ends.
 */
using UnityEngine;
using Ixberex;
using DG.Tweening;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class TipsTxtBottom : TipsBase
    {
        [SerializeField] Text m_TxtSum;
        [SerializeField] Image m_ImgBg;
        [SerializeField] Transform m_TrsChild;

        private float OriginChildY;
        private bool m_IsInit;

        protected override void Awake()
        {
            // m_IsInit lets Init run the Awake setup itself when Init is called before Unity's
            // Awake.
            if (!m_IsInit)
            {
                m_IsInit = true;
                base.Awake();

            }
        }

        public override void Tick()
        {
           
        }
     
        public override void Init(TipsMsgPanel TipsMsgPanel, params object[] parm)
        {
            if (!m_IsInit)
            {
                Awake();
            }
            base.Init(TipsMsgPanel, parm);
            // The start y comes from the owning panel's rect, for example -960 for a centred rect
            // 1920 high, so the slide starts at the panel's bottom edge.
            OriginChildY = m_TipsMsgPanel.transform.rectTransform().rect.y;
            // parm[1] is required; calling Init with only a type argument throws here.
            string msg = parm[1].ToString();
            m_TxtSum.text = msg;
            HandleMove();
        }

        void HandleMove()
        {
            m_ImgBg.color = Color.white;
            // Colours are reset before the fades because a pooled instance comes back with faded
            // alpha.
            m_TxtSum.color = new Color(m_TxtSum.color.r, m_TxtSum.color.g, m_TxtSum.color.b, 1);
            m_TrsChild.rectTransform().localPosition = new Vector3(0, OriginChildY, 0);
            // Killing earlier tweens drops the recycle callback of a previous fade on a reused
            // toast.
            m_ImgBg.DOKill();
            m_TrsChild.DOKill();
            m_TxtSum.DOKill();
            m_TrsChild.DOLocalMoveY(OriginChildY + 200, 0.3f);
            // The text fades only to 0.15 alpha; the background fade is what triggers the recycle.
            m_TxtSum.DOColor(new Color(m_TxtSum.color.r, m_TxtSum.color.g, m_TxtSum.color.b, 0.15f), 0.5f).SetDelay(1);
            m_ImgBg.DOFade(0, 0.5f).SetDelay(1).OnComplete(() =>
            {
                RecycleSelf();
            });
        }
    }
}
