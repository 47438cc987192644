/*
 * Base class for pooled tip views owned by TipsMsgPanel. Init resets the transform and records the
 * owner panel and the tip type taken from the first argument. Refresh updates those two without
 * any reset, and RecycleSelf asks the owner to return the object to the pool. Subclasses override
 * the empty lifecycle hooks and Tick, which the panel calls every frame.
 */
using UnityEngine;
using System;
using DG.Tweening;
using Ixberex;

namespace SydaTia.Game
{
    public class TipsBase : MonoBehaviour
    {
        protected TipsMsgPanel m_TipsMsgPanel;
        public TipsType TipsItemType { get => m_TipsType; set => m_TipsType = value; }
        private TipsType m_TipsType;

        protected virtual void Awake()
        {

        }
        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        public virtual void Tick()
        {
          
        }
        public virtual void Init(TipsMsgPanel tipsMsgPanel, params object[] parm)
        {
            m_TipsMsgPanel = tipsMsgPanel;
            // parm[0] must be a TipsType; an empty array throws here.
            TipsItemType = (TipsType)parm[0];
            transform.localScale = Vector3.one;

            transform.localEulerAngles = Vector3.zero;
            transform.localPosition = Vector3.zero;
            // A zero sizeDelta makes the rect match the area between its anchors.
            this.transform.rectTransform().sizeDelta = Vector3.zero;
        }
        public virtual void Refresh(TipsMsgPanel tipsMsgPanel, params object[] parm)
        {
            m_TipsMsgPanel = tipsMsgPanel;
            TipsItemType = (TipsType)parm[0];
        }
       public virtual void RecycleSelf()
        {
            // A tip that was never initialised has no owner, so recycling it only logs an error
            // and leaves the object as it is.
            if (m_TipsMsgPanel != null)
            {
                m_TipsMsgPanel.Recycle(this);
            }
            else
            {
                Log.e("m_TipsMsgPanel == null  ");
            }
        }

        protected void SetScaleChange(Transform trs, float startScale, float targetScale, Action ac = null)
        {
            // Killing earlier tweens stops an unfinished scale from competing with this one and
            // drops their completion callbacks.
            trs.DOKill();

            trs.localScale = new Vector3(startScale, startScale, startScale);
            trs.DOScale(targetScale, 0.25f).OnComplete(() =>
            {
                ac?.Invoke();
            });
        }
    }
}
