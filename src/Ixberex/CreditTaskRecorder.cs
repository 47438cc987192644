/*
 * Tracks one task's progress, goal and claimed state, and decides whether its reward can be
 * claimed. A handler created by ResetProgress counts triggers once it is started. GetReward marks
 * the claim and sends the subclass's checked event so the matching list redraws. The achievement
 * subclass takes its id, server id, goal and title from a table row, and takes its points from
 * that row unless the server has given a value.
 */
namespace Ixberex
{
    // Progress of one task; completed means its reward has been taken.
    public abstract class CreditTaskRecorder : DataDirtyHandler
    {
        public int id;
        public string portId;
        public int goal;
        public int progress;
        public bool completed;
        /// <summary>
        /// -1 means no server value has arrived yet; any value from 0 upward overrides the table.
        /// </summary>
        public int ptNum = -1;
        protected CreditTaskHandler m_Handler;

        public abstract string GetDes();

        public abstract int GetPtNum();

        public virtual CreditTaskType GetTaskType()
        {
            return CreditTaskType.None;
        }

        protected virtual CreditEventID checkedEventID
        {
            get { return CreditEventID.OnCreditTaskChecked; }
        }

        public bool CanClaim()
        {
            // For example, progress 5 of goal 5 that is not completed can claim; progress 4, or a
            // completed task, cannot.
            return progress >= goal && !completed;
        }

        public void StartHandler()
        {
            // The handler exists only after ResetProgress, so before that this does nothing.
            if (m_Handler != null)
            {
                m_Handler.Start(this);
            }
        }

        public void ResetProgress()
        {
            progress = 0;
            completed = false;
            if (m_Handler == null)
            {
                m_Handler = new CreditTaskHandler();
            }
            SetDataDirty();
        }

        public void UpdatePt(int pt)
        {
            ptNum = pt;
            SetDataDirty();
        }

        public void GetReward()
        {
            completed = true;
            SetDataDirty();
            TSingleton<EventSystem>.S.Send(checkedEventID);
        }
    }

    public class CreditAchieveRecorder : CreditTaskRecorder
    {
        TDCreditAchievement m_Conf;

        public override string GetDes()
        {
            return m_Conf.title;
        }

        public override int GetPtNum()
        {
            // With ptNum -1 and a table value of 20 this returns 20; after UpdatePt(30) it returns
            // 30.
            return ptNum < 0 ? m_Conf.ptNum : ptNum;
        }

        protected override CreditEventID checkedEventID
        {
            get { return CreditEventID.OnCreditAchievementChecked; }
        }

        public void BindConf(TDCreditAchievement conf)
        {
            m_Conf = conf;
            id = conf.id;
            portId = conf.serverId;
            goal = conf.goal;
            SetDataDirty();
        }
    }
}
