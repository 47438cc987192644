/*
 * A task list section clones one row per recorder from a hidden template and redraws all rows
 * whenever its checked event arrives. The two subclasses differ only in where the recorders come
 * from, daily tasks or achievements, and in which event refreshes them. Each row keeps its
 * recorder, so a refresh redraws without rebinding.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
    // A list of task rows cloned from a template, refreshed when its tasks are checked.
    public abstract class CreditTaskGroupBase : MonoBehaviour
    {
        [SerializeField] private CreditTaskItemBase m_ItemBase;
        [SerializeField] private Transform m_TrsContent;

        private List<CreditTaskItemBase> m_Items = new List<CreditTaskItemBase>();

        protected abstract IEnumerable<CreditTaskRecorder> GetRecorders();

        protected abstract CreditEventID checkedEventID { get; }

        /// <summary>
        /// Calling this again without ClearItems appends a second set of rows.
        /// </summary>
        public void InitItems(AbstractPanel panel)
        {
            // The template stays active while it is cloned so that each clone starts active, and
            // it is hidden again after the loop.
            m_ItemBase.gameObject.SetActive(true);
            foreach (var recorder in GetRecorders())
            {
                var item = Instantiate(m_ItemBase.gameObject, m_TrsContent).GetComponent<CreditTaskItemBase>();
                // The index is the count before adding, so the rows get 0, 1, 2 in order.
                item.UpdateItem(panel, recorder, m_Items.Count);
                m_Items.Add(item);
            }
            m_ItemBase.gameObject.SetActive(false);
            panel.RegisterEvent(checkedEventID, (key, args) =>
            {
                for (int i = 0; i < m_Items.Count; i++)
                {
                    m_Items[i].UpdateItem(panel, i);
                }
            });
        }

        public void ClearItems()
        {
            m_Items.ForEach(p => Destroy(p.gameObject));
            m_Items.Clear();
        }
    }

    public class CreditDailyTaskGroup : CreditTaskGroupBase
    {
        protected override IEnumerable<CreditTaskRecorder> GetRecorders()
        {
            return DataClassHandler<CreditLocalData>.data.taskData.GetDailyMap().Values;
        }

        protected override CreditEventID checkedEventID
        {
            get { return CreditEventID.OnCreditTaskChecked; }
        }
    }

    public class CreditAchievementGroup : CreditTaskGroupBase
    {
        protected override IEnumerable<CreditTaskRecorder> GetRecorders()
        {
            return DataClassHandler<CreditLocalData>.data.achievementData.GetAchieveMap().Values;
        }

        protected override CreditEventID checkedEventID
        {
            get { return CreditEventID.OnCreditAchievementChecked; }
        }
    }
}
