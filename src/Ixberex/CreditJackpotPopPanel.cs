/*
 * Shows a jackpot payout: the pool points split evenly among participants. Pressing back submits
 * that share to the server under "daily_bigbonus".
 */
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    public class CreditJackpotPopPanel : AbstractPanel
    {
        [SerializeField] private Button m_BtnBack;
        [SerializeField] private Text m_TxtPt;
        [SerializeField] private Text m_TxtMan;
        [SerializeField] private Text m_TxtReward;

        private int m_Reward;
        protected override void OnUIInit()
        { 
            m_BtnBack.onClick.AddListener(OnClickBack);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            OpenDependPanel<EngineUI>(EngineUI.MaskPanel);

            // Reset so that an open without arguments submits nothing.
            m_Reward = 0;
            if (args != null && args.Length > 1)
            {
                int pt = int.Parse(args[0].ToString());
                // The count may arrive as fractional text and is truncated, so "2.7" counts as 2.
                int count = (int)float.Parse(args[1].ToString());
                int attendersNum = count;
                //判定为空修改
                if (count < 1)
                {
                    attendersNum = 1;
                }
                // Integer division: a pool of 3000 pays 3000 when the count is 0 (treated as 1),
                // 1500 with 2 participants and 428 with 7.
                m_Reward = pt / attendersNum;

                m_TxtPt.text = pt.ToString();
                m_TxtMan.text = attendersNum.ToString();
                m_TxtReward.text = m_Reward.ToString();
            }
        }

        void OnClickBack()
        {
            // Nothing is submitted unless m_Reward is positive.
            if (m_Reward > 0)
            {
                TSingleton<CreditServerMgr>.S.MissionSubmit("daily_bigbonus", m_Reward);
            }
            CloseSelfPanel();
        }


    }
}
