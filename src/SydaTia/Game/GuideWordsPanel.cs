/*
 * Shows a tutorial hint made of a text label and a pointing hand, driven entirely by the arguments
 * passed on open. Each open first hides both parts, then reveals only what the argument count
 * allows: args[1] is a language-table key for the text, args[2] a node finder whose node the text
 * snaps to, and args[3] a vector string added to the text's local position. args[4] and args[5]
 * are finders for the hand's start and end nodes. Once the hide animation completes, the panel
 * closes itself.
 */
using Ixberex;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class GuideWordsPanel : AbstractAnimPanel
    {
        [SerializeField] private Text m_TxtGuide;
        [SerializeField] private Image m_ImgGuideHand;
        
        protected override void OnUIInit()
        {
            base.OnUIInit();
        }
        
        protected override void OnPanelOpen(params object[] args)
        {
            // Both parts start hidden on every open, so a reopened panel with fewer arguments does
            // not keep the previous hint visible.
            m_TxtGuide.gameObject.SetActive(false);
            m_ImgGuideHand.gameObject.SetActive(false);

            if (args.Length > 1)
            {
                m_TxtGuide.gameObject.SetActive(true);
                m_TxtGuide.text = TDLanguageTable.Get(args[1].ToString());
            }

            if (args.Length > 2)
            {
                IUINodeFinder finder = args[2] as IUINodeFinder;
                RectTransform rectTrans = finder.FindNode(false) as RectTransform;

                m_TxtGuide.transform.position = rectTrans.position;
            }
            
            // The offset is applied after the snap in the args[2] block, so it is relative to the
            // snapped node rather than to the prefab position.
            if (args.Length > 3)
            {
                m_TxtGuide.transform.localPosition += args[3].ToString().String2Vector3();
            }
            
            // The hand needs both finders, so it only appears with six or more arguments; with
            // exactly five, args[4] is ignored.
            if (args.Length > 5)
            {
                m_ImgGuideHand.gameObject.SetActive(true);
                IUINodeFinder fromFinder = args[4] as IUINodeFinder;
                RectTransform fromRect = fromFinder.FindNode(false) as RectTransform;
                IUINodeFinder toFinder = args[5] as IUINodeFinder;
                RectTransform toRect = toFinder.FindNode(false) as RectTransform;

                m_ImgGuideHand.transform.position = fromRect.position;
                
                // Moves for 1 second at constant speed, and SetLoops(-1) repeats forever, so each
                // cycle jumps back to fromRect and slides to toRect again.
                m_ImgGuideHand.transform.DOMove(toRect.position, 1f).SetEase(Ease.Linear).SetLoops(-1);
            }
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();

            CloseSelfPanel();
        }
    }
}
