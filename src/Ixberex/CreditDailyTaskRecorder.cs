/*
 * Binds a daily task recorder to its config row, taking the id, server id and goal from it. When
 * no points value was set, it falls back to the config's points.
 */
using SydaTia.Game;
using UnityEngine;

namespace Ixberex
{
    public class CreditDailyTaskRecorder : CreditTaskRecorder
    {
        TDCreditTask m_Conf;

        public TDCreditTask GetConf()
        {
            return m_Conf;
        }

        public override string GetDes()
        {
            return m_Conf.title;
        }

        public override int GetPtNum()
        {
            // A negative ptNum means no override, so the config value is used.
            if (ptNum < 0)
            {
                return m_Conf.ptNum;
            }

            return ptNum;
        }


        public override CreditTaskType GetTaskType()
        {
            return m_Conf.handler.GetStringEnum<CreditTaskType>();
        }

        public void BindConf(TDCreditTask conf)
        {
            m_Conf = conf;

            id = conf.id;
            portId = conf.serverId;
            // questGoal is stored as text: "5" gives a goal of 5, and non-numeric text makes
            // int.Parse throw.
            goal = int.Parse(conf.questGoal);

            // Completed tasks get no new handler.
            if (!completed)
            {
                m_Handler = new CreditTaskHandler();
            }

            SetDataDirty();
        }
    }
}
