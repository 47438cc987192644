/*
 * Runs the first-run merge tutorial. CheckStart opens the guide panel once the board holds two
 * level-1 pigs. OnMerge closes it on the next merge, submits the reward mission and marks the
 * guide finished. OnRewardVerified then opens the reward panel when the server confirms that
 * mission. m_IsShowing carries state from start to merge, and m_Icon carries it from merge to
 * reply.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    // First-run tutorial: the first merge of two level-1 pigs, then a points reward.
    public static class GuideModule
    {
        private static bool m_IsShowing;
        private static string m_Icon;

        public static bool GuideIsFinish()
        {
            return DataClassHandler<PlayerInfoData>.data.isGuideFinish;
        }

        public static void CheckStart()
        {
            // The guide does not start while it is already showing, after it is finished, or while
            // fewer than two level-1 pigs are on the board.
            if (m_IsShowing || GuideIsFinish() || DataClassHandler<PlayerInfoData>.data.slots.FindAll(x => x.lvlId == 1).Count < 2)
            {
                return;
            }
            // Set before the panel opens, so the repeated calls from MergeMgr.Init and GenNewItem
            // do not open it twice.
            m_IsShowing = true;
            UIMgr.S.OpenTopPanel(UIID.GuideWordsPanel, null, 0, "guide_merge", new GridFinder("1"), "0,150,0", new GridFinder("1"), new GridFinder("0"));
        }

        public static void OnMerge(int level)
        {
            // Any merge ends the guide while it is showing, whatever its level.
            if (!m_IsShowing)
            {
                return;
            }
            m_IsShowing = false;
            // Stores the merged level's icon for the reward panel; merging two level-1 pigs shows
            // level 2's icon.
            m_Icon = TDUpgradeItemTable.GetLvlItem(level).icon;
            UIMgr.S.ClosePanelAsUIID(UIID.GuideWordsPanel);
            // Registered before the submit, so a verification sent during the call still reaches
            // the handler.
            EventSystem.S.Register(CreditEventID.OnCreditMissionVerified, OnRewardVerified);
            CreditServerMgr.S.MissionSubmit("guide_reward");
            // Finished once the reward is sent, so it is never paid twice.
            DataClassHandler<PlayerInfoData>.data.SetGuideFinish();
        }

        static void OnRewardVerified(int key, params object[] args)
        {
            var reply = (CreditHttpPortData.Mission_Submit.SubData)args[0];
            // Every mission's verification arrives here. Others are ignored, and the handler stays
            // registered until the guide's reply comes.
            if (reply.record.mission_id != "guide_reward")
            {
                return;
            }
            EventSystem.S.UnRegister(CreditEventID.OnCreditMissionVerified, OnRewardVerified);
            UIMgr.S.OpenTopPanel(UIID.GuidePropertyPanel, null, m_Icon, reply.coin_delta);
        }

        // Finds a board slot through GamingPanel.FindGrid ("1": first pig, "0": last pig).
        class GridFinder : IUINodeFinder
        {
            private string m_Index;

            public GridFinder(string index)
            {
                m_Index = index;
            }

            public Transform FindNode(bool search)
            {
                // Needs GamingPanel to be open; otherwise the as-cast yields null and the FindGrid
                // call throws.
                return (UIMgr.S.FindPanel(UIID.GamingPanel) as GamingPanel).FindGrid(m_Index);
            }
        }
    }
}
