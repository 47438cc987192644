/*
 * Builds DOTween sequences for common UI motions on a Transform: scale pulses, rotation swings,
 * linear and back-and-forth moves, and fade-in/fade-out flashes. Each method reads the starting
 * pose where it needs one, queues the tweens into one Sequence and returns it, so callers can
 * kill, chain or wait on it. A loop count of -1 makes DOTween repeat forever, so whoever starts a
 * looping effect must stop it.
 */
using DG.Tweening;
using UnityEngine;

namespace SydaTia.Game
{
    public class Anim
    {
        public static Sequence PlayBreathEffect(Transform transform, float duration, float delay, int loop = -1)
        {
            // The original scale is captured before it is changed so both legs are relative to it.
            // For example, scale 1 starts at 0.95, grows to 1.1 and returns to 0.95, with each leg
            // lasting duration.
            Vector3 oldScale = transform.localScale;
            var scale = oldScale * 0.95f;
            transform.localScale = scale;
            var tweenSequence = DOTween.Sequence();
            tweenSequence.Append(transform.DOScale(oldScale * 1.1f, duration).SetEase(Ease.InOutSine))
                .Append(transform.DOScale(scale, duration).SetEase(Ease.InOutSine));
            // The inner tweens keep their InOutSine ease, while the Linear ease and the delay
            // apply to the sequence as a whole.
            tweenSequence.SetLoops(loop).SetEase(Ease.Linear).SetDelay(delay);
            return tweenSequence;
        }
        
        public static Sequence PlayJellyEffect(Transform transform, float s, float dur, int loop = -1){
            // Pulses to s times the captured scale and back, 0.1 seconds per leg. For example, s
            // 1.2 on unit scale goes to 1.2 and then back to 1.
            Vector3 oldScale = transform.localScale;
            var tweenSequence = DOTween.Sequence();
            tweenSequence.Append(transform.DOScale(oldScale * s, 0.1f))
                .Append(transform.DOScale(oldScale, 0.1f));
            tweenSequence.SetLoops(loop).SetEase(Ease.InOutBounce);
            return tweenSequence;
        }

        public static Sequence PlayShakeEffect(Transform transform, float dur){
            // Pulses between 1.1 and unit scale whatever the transform's current scale is, and
            // runs only once.
            Vector3 oldScale = Vector3.one;
            var tweenSequence = DOTween.Sequence();
            tweenSequence.Append(transform.DOScale(oldScale * 1.1f, dur))
                .Append(transform.DOScale(oldScale, dur));
            tweenSequence.SetLoops(1).SetEase(Ease.OutBack);
            return tweenSequence;
        }
        public static Sequence PlayRotateEffect(Transform transform, float degree, float duration, int loop = -1)
        {
            // The starting rotation is stored so the swing returns to it between the positive and
            // negative z offsets. One full cycle takes four times duration.
            Quaternion oldRotation = transform.localRotation;
            var tweenSequence = DOTween.Sequence();
            // LocalAxisAdd makes each swing relative. For example, degree 15 turns 15 degrees one
            // way, back, 15 degrees the other way, and back.
            tweenSequence.Append(transform.DOLocalRotate(new Vector3(0, 0, degree), duration, RotateMode.LocalAxisAdd))
                .Append(transform.DOLocalRotate(oldRotation.eulerAngles, duration))
                .Append(transform.DOLocalRotate(new Vector3(0, 0, -degree), duration, RotateMode.LocalAxisAdd))
                .Append(transform.DOLocalRotate(oldRotation.eulerAngles, duration));
            tweenSequence.SetLoops(loop);
            return tweenSequence;
        }

        public static Sequence PlayLargenEffect(Transform transform, float duration)
        {

            // Starts invisible and at zero size. GetComponent must find an Image on the same
            // object, or the lines that follow throw.
            transform.localScale = Vector3.zero;
            var image = transform.GetComponent<UnityEngine.UI.Image>();
            image.color = new Color(1, 1, 1, 0);
            // This fade to 0.3 runs outside the sequence, alongside the scale tween to 1.3. The
            // sequence then fades the image back to 0.
            image.DOFade(0.3f, duration);
            var tweenSequence = DOTween.Sequence();
            tweenSequence.Append(transform.DOScale(Vector3.one*1.3f, duration))
                .Append(image.DOFade(0f, duration));
            tweenSequence.SetLoops(1).SetEase(Ease.Linear);
            return tweenSequence;
        }

        public static Sequence PlayMoveX(Transform transform, float endPos, float duration)
        {
            var tweenSequence = DOTween.Sequence();
            // Loops forever with DOTween's default restart, so each cycle rewinds to the start
            // position and slides to endPos again.
            tweenSequence.Append(transform.DOLocalMoveX(endPos, duration, false));
            tweenSequence.SetLoops(-1).SetEase(Ease.Linear);
            return tweenSequence;
        }

        public static Sequence PlayMoveY(Transform transform, float endPos, float duration)
        {
            // Kills every tween already running on this transform so the new move does not compete
            // with an older one.
            transform.DOKill();
            var tweenSequence = DOTween.Sequence();
            tweenSequence.Append(transform.DOLocalMoveY(endPos, duration, false));
            tweenSequence.SetLoops(1).SetEase(Ease.Linear);
            return tweenSequence;
        }

        public static Sequence PlayMoveUpDown(Transform transform, float range, float duration)
        {
            // For example, y 100 and range 20 visits 120, 100, 80 and 100, with each leg lasting
            // duration.
            var oldPos = transform.localPosition;
            var tweenSequence = DOTween.Sequence();
            tweenSequence.Append(transform.DOLocalMoveY(oldPos.y+range, duration, false))
                         .Append(transform.DOLocalMoveY(oldPos.y, duration, false))
                         .Append(transform.DOLocalMoveY(oldPos.y-range, duration, false))
                         .Append(transform.DOLocalMoveY(oldPos.y, duration, false));
            tweenSequence.SetLoops(-1).SetEase(Ease.Linear);
            return tweenSequence;
        }

        public static Sequence PlayPingPongMoveX(Transform transform, float range, float duration)
        {
            var oldPos = transform.localPosition;
            var tweenSequence = DOTween.Sequence();
            tweenSequence.Append(transform.DOLocalMoveX(oldPos.x + range, duration, false))
                         .Append(transform.DOLocalMoveX(oldPos.x, duration, false))
                         .Append(transform.DOLocalMoveX(oldPos.x - range, duration, false))
                         .Append(transform.DOLocalMoveX(oldPos.x, duration, false));
            // Uses the same four-leg pattern as the vertical version, but along x and with a fixed
            // 0.3 second initial delay.
            tweenSequence.SetLoops(-1).SetEase(Ease.Linear).SetDelay(0.3f);
            return tweenSequence;
        }

        public static Sequence PlayShine(UnityEngine.UI.Image image, float dur, float delay, float scale)
        {
            // Starts at zero size and fully transparent. The Join makes the grow and the fade-in
            // run together, and the fade-out follows them.
            image.gameObject.transform.localScale = Vector3.zero;
            image.color= new Color(1, 1, 1, 0);
            var tweenSequence = DOTween.Sequence();
            tweenSequence.Append(image.gameObject.transform.DOScale(Vector3.one, dur)).Join(image.DOFade(1f, dur))
                .Append(image.DOFade(0f, dur));
            tweenSequence.SetLoops(-1).SetEase(Ease.InOutQuad).SetDelay(delay);
            return tweenSequence;
        }

    }
}
