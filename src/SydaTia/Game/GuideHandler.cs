/*
 * Shows a tutorial pointer: a frame-animated hand plus a point image and a line image. All three
 * start hidden, appear together on Show and vanish on Hide. While shown, the hand moves down to a
 * local y of -200 over one second and jumps back, in an endless restart loop. Hide kills that
 * tween and puts the hand back at the position captured in Show.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace SydaTia.Game
{
    public class GuideHandler : Ixberex.WorldUIBindPos
    {
        [SerializeField] ImageFrameAnim m_Hand;
        [SerializeField] Image m_HandImg;
        [SerializeField] Image m_Point, m_Line;

        Vector3 m_InitPos;

        void Awake()
        {
            m_Hand.gameObject.SetActive(false);
            m_Point.gameObject.SetActive(false);
            m_Line.gameObject.SetActive(false);
        }

        public void Show()
        {
            m_Hand.gameObject.SetActive(true);
            // Captured on every Show, so Hide restores whatever position the hand had at the
            // latest Show.
            m_InitPos = m_Hand.transform.localPosition;
            m_Hand.Play();
            m_Point.gameObject.SetActive(true);
            m_Line.gameObject.SetActive(true);
            // -200 is an absolute local target, not an offset. A loop count of -1 with Restart
            // repeats until killed and snaps back to the start each cycle.
            m_Hand.transform.DOLocalMoveY(-200f, 1f).SetLoops(-1, LoopType.Restart);
        }

        public void Hide()
        {
            // The loop is killed first so it cannot move the hand again after the position is
            // reset.
            m_Hand.transform.DOKill();
            m_Hand.transform.localPosition = m_InitPos;
            m_Hand.gameObject.SetActive(false);
            m_Point.gameObject.SetActive(false);
            m_Line.gameObject.SetActive(false);
        }

        void OnHandClick(bool rev)
        {
            
        }
    }
}
