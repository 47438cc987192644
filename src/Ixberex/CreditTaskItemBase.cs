/*
 * Draws one task row from its recorder and, when the row's reward can be taken, sends a claim
 * request by event.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    // One task row: title, progress, reward and the claim button.
    public class CreditTaskItemBase : MonoBehaviour
    {
        [SerializeField] private Text m_TxtTitle;
        [SerializeField] private Text m_TxtProgress;
        [SerializeField] private Text m_TxtReward;
        [SerializeField] private Text m_TxtBtn;
        [SerializeField] private Button m_BtnClaim;

        private CreditTaskRecorder m_Recorder;

        private void Awake()
        {
            m_BtnClaim.onClick.AddListener(OnClickClaim);
        }

        public void UpdateItem(AbstractPanel panel, CreditTaskRecorder data, int index)
        {
            m_Recorder = data;
            UpdateItem(panel, index);
        }

        public void UpdateItem(AbstractPanel panel, int index)
        {
            m_TxtTitle.text = m_Recorder.GetDes();
            m_TxtProgress.text = string.Format("{0}/{1}", m_Recorder.progress, m_Recorder.goal);
            // A GetPtNum of 20 shows as +20.
            m_TxtReward.text = string.Format("+{0}", m_Recorder.GetPtNum());
            m_BtnClaim.interactable = m_Recorder.CanClaim();
            // completed takes precedence over claimable: a taken reward shows task_claimed, and an
            // unfinished task shows task_going.
            m_TxtBtn.text = TDCreditLanguageTable.GetFormat(m_Recorder.completed ? "task_claimed" : m_Recorder.CanClaim() ? "task_claim" : "task_going");
        }

        private void OnClickClaim()
        {
            if (m_Recorder.CanClaim())
            {
                // The button is disabled at once so a second tap cannot send the request again
                // before the next redraw.
                m_BtnClaim.interactable = false;
                TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditTaskRewardGet, m_Recorder.portId);
            }
        }
    }
}
