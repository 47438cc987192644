/*
 * Advances one task recorder each time a trigger of the recorder's kind arrives, and announces the
 * change and any reward that is now waiting.
 */
namespace Ixberex
{
    // Counts the triggers of its recorder's task kind up to the goal.
    public class CreditTaskHandler
    {
        private CreditTaskRecorder m_Recorder;

        public void Start(CreditTaskRecorder recorder)
        {
            // Only the first Start subscribes; later calls just switch the recorder, so this
            // handler never counts one trigger twice.
            if (m_Recorder == null)
            {
                TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditTaskTrigger, OnTaskTrigger);
            }
            m_Recorder = recorder;
        }

        private void OnTaskTrigger(int key, params object[] args)
        {
            if ((CreditTaskType)args[0] != m_Recorder.GetTaskType() || m_Recorder.completed || m_Recorder.progress >= m_Recorder.goal)
            {
                return;
            }
            // With goal 3, progress 2 becomes 3, CanClaim turns true and the red point is raised;
            // a fourth trigger is ignored.
            m_Recorder.progress++;
            m_Recorder.SetDataDirty();
            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditTaskChecked);
            if (m_Recorder.CanClaim())
            {
                TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditTaskRedPoint, true);
            }
        }
    }
}
