// Small working replacement for the DOTween library: the DO… shortcuts that the scripts call, on
// Transform, Image (any Graphic) and DOTweenAnimation.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener Make(object target, System.Func<Vector3> get, System.Action<Vector3> set, Vector3 to, float duration)
        {
            return DOTween.Add(new Tweener { getter = get, setter = set, to = to, duration = duration }, target);
        }

        public static Tweener DOMove(this Transform t, Vector3 to, float duration)
        {
            return Make(t, () => t.position, v => t.position = v, to, duration);
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 to, float duration)
        {
            return Make(t, () => t.localPosition, v => t.localPosition = v, to, duration);
        }

        public static Tweener DOLocalMoveX(this Transform t, float to, float duration)
        {
            return Make(t, () => t.localPosition, v => t.localPosition = new Vector3(v.x, t.localPosition.y, t.localPosition.z), new Vector3(to, 0, 0), duration);
        }

        public static Tweener DOLocalMoveY(this Transform t, float to, float duration)
        {
            return Make(t, () => t.localPosition, v => t.localPosition = new Vector3(t.localPosition.x, v.y, t.localPosition.z), new Vector3(0, to, 0), duration);
        }

        public static Tweener DOScale(this Transform t, Vector3 to, float duration)
        {
            return Make(t, () => t.localScale, v => t.localScale = v, to, duration);
        }

        public static Tweener DOScale(this Transform t, float to, float duration)
        {
            return t.DOScale(new Vector3(to, to, to), duration);
        }

        public static Tweener DOScaleX(this Transform t, float to, float duration)
        {
            return Make(t, () => t.localScale, v => t.localScale = new Vector3(v.x, t.localScale.y, t.localScale.z), new Vector3(to, 0, 0), duration);
        }

        public static Tweener DOScaleY(this Transform t, float to, float duration)
        {
            return Make(t, () => t.localScale, v => t.localScale = new Vector3(t.localScale.x, v.y, t.localScale.z), new Vector3(0, to, 0), duration);
        }

        /// <summary>Fast turns the shortest way to the angles.</summary>
        public static Tweener DOLocalRotate(this Transform t, Vector3 to, float duration, RotateMode mode = RotateMode.Fast)
        {
            Tweener tw = Make(t, () => t.localEulerAngles, v => t.localEulerAngles = v, to, duration);
            tw.endFromStart = from => new Vector3(from.x + Mathf.DeltaAngle(from.x, to.x), from.y + Mathf.DeltaAngle(from.y, to.y), from.z + Mathf.DeltaAngle(from.z, to.z));
            return tw;
        }

        /// <summary>Shakes the scale around its start, dying out, and ends back at the start.</summary>
        public static Tweener DOShakeScale(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            Tweener tw = Make(t, () => t.localScale, v => t.localScale = v, Vector3.zero, duration);
            tw.ease = Ease.Linear;
            tw.endFromStart = from => from;
            // vibrato and randomness are ignored in this stub: every frame draws a fresh random
            // offset on each axis, while DOTween uses vibrato for how many shakes happen and
            // randomness for how far their direction may vary.
            tw.evaluate = (from, to, k) =>
            {
                if (k >= 1) return from;
                float f = fadeOut ? 1 - k : 1;
                return from + new Vector3(strength.x * Random.Range(-1f, 1f), strength.y * Random.Range(-1f, 1f), strength.z * Random.Range(-1f, 1f)) * f;
            };
            return tw;
        }

        public static Tweener DOShakeScale(this Transform t, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            return t.DOShakeScale(duration, new Vector3(strength, strength, strength), vibrato, randomness, fadeOut);
        }

        /// <summary>Moves to the end point while hopping numJumps times jumpPower high.</summary>
        public static Tweener DOLocalJump(this Transform t, Vector3 to, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            Tweener tw = Make(t, () => t.localPosition, v => t.localPosition = v, to, duration);
            tw.ease = Ease.Linear;
            // snapping is ignored here, while DOTween rounds the values to whole numbers when it
            // is true; DOTween also returns a Sequence from DOLocalJump, not a Tweener.
            tw.evaluate = (from, end, k) =>
            {
                float u = k * numJumps % 1f;
                Vector3 p = from + (end - from) * k;
                return k >= 1 ? end : new Vector3(p.x, p.y + jumpPower * 4 * u * (1 - u), p.z);
            };
            return tw;
        }

        public static Tweener DOFade(this Graphic g, float to, float duration)
        {
            return Make(g, () => new Vector3(g.color.a, 0, 0), v => g.color = new Color(g.color.r, g.color.g, g.color.b, v.x), new Vector3(to, 0, 0), duration);
        }

        /// <summary>Stops the target's tweens without completing them (the scripts never ask to
        /// complete them).</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            // The complete argument is ignored here; DOTween completes the target's tweens before
            // killing them when it is true.
            return DOTween.Kill(target);
        }
    }

    /// <summary>A tween set up on an object (in the inspector, in Unity): it moves the local position
    /// or scales to endValueV3 and plays from Start when autoPlay is on.</summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public enum AnimationType { LocalMove, Scale }

        public AnimationType animationType = AnimationType.Scale;
        public Vector3 endValueV3 = Vector3.one;
        public float duration = 1f;
        public int loops = -1;
        public LoopType loopType = LoopType.Yoyo;
        public bool autoPlay = true;

        Tweener _tween;

        void Start()
        {
            _tween = animationType == AnimationType.Scale ? transform.DOScale(endValueV3, duration) : transform.DOLocalMove(endValueV3, duration);
            _tween.SetLoops(loops, loopType);
            if (!autoPlay) _tween.Pause();
        }

        public void DOPlay() { if (_tween != null) _tween.Play(); }
        public void DOPause() { if (_tween != null) _tween.Pause(); }
    }
}
