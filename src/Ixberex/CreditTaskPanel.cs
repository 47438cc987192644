/*
 * Shows daily tasks and achievements in one dialog, with two toggles that switch which group is
 * visible. Opening clears the task red point and fills both groups with this panel as their
 * holder. Closing clears both groups, so the next open fills them again.
 */
using DG.Tweening;
using SydaTia.Game;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    public class CreditTaskPanel : AbstractAnimPanel
    {
        [SerializeField] private Text m_TxtTitle;
        [SerializeField] private Button m_BtnClose;
        [SerializeField] private Toggle m_ToggleDaily;
        [SerializeField] private Toggle m_ToggleAchieve;
        [SerializeField] private CreditDailyTaskGroup m_GroupDaily;
        [SerializeField] private CreditAchievementGroup m_GroupAchievement;





        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnClose.onClick.AddListener(OnClickClose);
            m_ToggleDaily.onValueChanged.AddListener(OnToggleDaily);
            m_ToggleAchieve.onValueChanged.AddListener(OnToggleAchievement);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            OpenDependPanel(EngineUI.MaskPanel);

            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditTaskRedPoint, false);
            m_GroupDaily.InitItems(this);
            m_GroupAchievement.InitItems(this);
        }
        protected override void OnClose()
        {
            base.OnClose();
            m_GroupDaily.ClearItems();
            m_GroupAchievement.ClearItems();
        }

        private void OnClickClose()
        {
            CloseSelfPanel();
        }

        private void OnToggleDaily(bool isOn)
        {
            // Only the toggle that turns on changes visibility; its off notification is ignored.
            // The toggle that is on alone decides which group shows.
            if (isOn)
            {
                m_GroupDaily.gameObject.SetActive(isOn);
                m_GroupAchievement.gameObject.SetActive(!isOn);
            }
        }

        private void OnToggleAchievement(bool isOn)
        {
            if(isOn)
            {
                m_GroupAchievement.gameObject.SetActive(isOn);
                m_GroupDaily.gameObject.SetActive(!isOn);
            }
        }
    }
}
