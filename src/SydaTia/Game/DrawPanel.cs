/*
 * Runs a draw screen: a button plays the Spine "catch" animation, reveals a random egg halfway
 * through, and claims a reward from DrawMgr when the animation ends. m_Drawing guards this
 * sequence, so close, back and repeat draws are ignored until ResetDraw clears it. The label of
 * remaining draws refreshes on open and whenever the draw-complete event fires.
 */
using System.Collections.Generic;
using Ixberex;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class DrawPanel : AbstractAnimPanel
    {
        [SerializeField] private SkeletonGraphic m_SpineGraph;
        [SerializeField] private Image m_ImgEgg;
        [SerializeField] private Button m_BtnClose;
        [SerializeField] private Button m_BtnDraw;
        [SerializeField] private Text m_TxtLeft;

        private int m_DrawId;
        private int m_DrawTimer = -1;
        private int m_DrawRewardTimer = -1;
        private bool m_Drawing;
        private Dictionary<int, string> m_DictEggColors;

        protected override void OnUIInit()
        {
            base.OnUIInit();
              
            m_BtnClose.onClick.AddListener(OnClickClose);
            m_BtnDraw.onClick.AddListener(OnClickDraw);

            // Keys 0 to 3 map to the egg sprite names that are picked at random during a draw.
            m_DictEggColors = new Dictionary<int, string>();
            m_DictEggColors.Add(0, "egg_1");
            m_DictEggColors.Add(1, "egg_2");
            m_DictEggColors.Add(2, "egg_3");
            m_DictEggColors.Add(3, "egg_4");
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
            // Refreshes the count label whenever a draw completes.
            RegisterEvent(EventID.OnDrawComplete, UpdateDrawInfo);
            ResetDraw();
            UpdateDrawInfo(0);
        }
        
        protected override void OnClose()
        {
            base.OnClose();
        }
        
        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }

        #region Event Handlers
        void OnClickClose()
        {
            if(m_Drawing) return;
            HideSelfWithAnim();
        }

        void OnClickDraw()
        {
            // dailyCount is shown as the number of draws left, so a value of zero or less blocks
            // drawing.
            if(m_Drawing||DataClassHandler<CreditLocalData>.data.drawData.dailyCount<=0) return;
            // Counts above the limit minus 4 draw directly, while lower counts go through a
            // rewarded ad that is given DoDraw as its callback. For example, with a limit of 10,
            // counts 7 to 10 draw at once and counts of 6 or fewer play the ad.
            if (DataClassHandler<CreditLocalData>.data.drawData.dailyCount > TDCreditConstTable.GetKeyInt("DAILY_DRAW_LIMIT") - 4)
            {
                DoDraw();
            }
            else
            {
                GameExtensions.PlayAd("DoDraw",DoDraw,"Reward0");
            }
        }

        void DoDraw(bool click = false)
        {
            m_Drawing = true;
            Spine.Animation spineAni= m_SpineGraph.Skeleton.Data.FindAnimation("catch");
            m_SpineGraph.AnimationState.SetAnimation(0, "catch", false);
            // A positive id means an earlier timer is still pending, so it is cancelled before a
            // new one is posted.
            if(m_DrawTimer>0)
                Timer.S.Cancel(m_DrawTimer);
            m_DrawTimer= Timer.S.Post2Scale((count) =>
            {
                // At half the catch animation's length, the egg shows a random colour and the
                // target id for the reward is chosen.
                m_ImgEgg.sprite= FindSprite(m_DictEggColors[RandomHelper.Range(0,m_DictEggColors.Count)]);
                m_ImgEgg.gameObject.SetActive(true);
                m_DrawId = DrawMgr.S.GetRandomTarId();
                Timer.S.Cancel(m_DrawTimer);
                m_DrawTimer = -1;
            },spineAni.Duration/2);
            if (m_DrawRewardTimer > 0)
                Timer.S.Cancel(m_DrawRewardTimer);
            // At the full animation length, OnDrawOver claims the reward with the id that was
            // chosen at the halfway point.
            m_DrawRewardTimer = Timer.S.Post2Scale(OnDrawOver, spineAni.Duration);
        }

        void OnDrawOver(int count)
        {
            // Acts only while a draw is in progress, so a callback that arrives after a reset does
            // nothing.
            if (m_Drawing)
            {
                DrawMgr.S.GetDrawReward(m_DrawId);
                ResetDraw();
                Timer.S.Cancel(m_DrawRewardTimer);
                m_DrawRewardTimer = -1;
            }
        }

        void ResetDraw()
        {
            m_Drawing = false;
            m_ImgEgg.gameObject.SetActive(false);
            // Loops the idle animation to replace the one-shot catch animation.
            m_SpineGraph.AnimationState.SetAnimation(0, "idle", true);
        }

        void UpdateDrawInfo(int key, params object[] args)
        {
            m_TxtLeft.text = string.Format("剩余{0}次",DataClassHandler<CreditLocalData>.data.drawData.dailyCount);
        }

        #endregion
        public override BackKeyCodeResult OnBackKeyDown()
        {
            // Back goes through the close handler, so it is ignored mid-draw, and it is always
            // reported as handled.
            OnClickClose();
            return BackKeyCodeResult.PROCESS_AND_BLOCK;
        }
    }
}
