/*
 * Waiting-indicator tip with a static accessor whose Show and Close go through TipsMgr. Show keeps
 * at most one waiting tip on screen, and Close recycles every waiting tip.
 */
using Ixberex;

namespace SydaTia.Game
{
    public class TipsWaitting : TipsBase
    {
        public static TipsWaitting S
        {
            get
            {
				if (s_Instance == null)
				{
					s_Instance = new TipsWaitting();
				}
				return s_Instance;
            }
        }
        private static TipsWaitting s_Instance;

        public void Show()
        {
           // Uses the single-play path, so repeated Show calls refresh the existing waiting tip
           // instead of stacking new ones.
           TSingleton<TipsMgr>.S.ShowSingleTipsMsg(TipsType.Waitting);
        }
        public void Close()
        {
            TSingleton<TipsMgr>.S.Recycle(TipsType.Waitting);
        }

        protected override void Awake()
        {
            base.Awake();
        }
        public override void Init(TipsMsgPanel TipsMsgPanel, params object[] parm)
        {
            base.Init(TipsMsgPanel, parm);
        }
    }
}
