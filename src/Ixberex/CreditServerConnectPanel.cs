/*
 * Shows a spinning wait indicator over a mask while a withdraw request is pending. It closes with
 * a success message when the withdraw-progress event arrives, or with a timeout message after a 10
 * second real-time timer. Each open cancels any earlier timer before posting a new one, and both
 * exits cancel the timer before closing.
 */
using DG.Tweening;
using SydaTia.Game;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;
namespace Ixberex
{
    public class CreditServerConnectPanel : AbstractPanel
    {
        [SerializeField] private Image m_ImgLoading;
        int m_TimeoutTimer = -1;
        protected override void OnUIInit()
        {
        }

        protected override void OnPanelOpen(params object[] args)
        {
            OpenDependPanel(EngineUI.MaskPanel);
            this.RegisterEvent(CreditEventID.OnCreditWithdrawProgressed, OnCreditWithdrawProgressed);
            // Each 0.2 s step adds 10 degrees, and the incremental loop repeats without end. The
            // spin therefore stops only when the tween is killed, on success or on close.
            m_ImgLoading.transform.DORotate(Vector3.forward * 10, 0.2f, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Incremental);
            CleanTimer();
            m_TimeoutTimer = TMonoSingleton<Timer>.S.Post2Really(OnConnectTimeout, 10f);
        }
        protected override void OnClose()
        {
            base.OnClose();
            m_ImgLoading.transform.DOKill(false);
        }

        void OnConnectTimeout(int count)
        {
            FloatMessage.S.ShowMsg(TDCreditLanguageTable.GetFormat("WithdrawTimeout"));
            CleanTimer();
            CloseSelfPanel();
        }

        void CleanTimer()
        {
            // A timer id of -1 marks that no timer is pending; only positive ids are cancelled and
            // then reset.
            if (m_TimeoutTimer > 0)
            {
                TMonoSingleton<Timer>.S.Cancel(m_TimeoutTimer);
                m_TimeoutTimer = -1;
            }
        }

        void OnCreditWithdrawProgressed(int key,params object[] args)
        {
            FloatMessage.S.ShowMsg(TDCreditLanguageTable.GetFormat("withdraw_succ"));
            m_ImgLoading.transform.DOKill(false);
            CleanTimer();
            CloseSelfPanel();
        }
    }
}
