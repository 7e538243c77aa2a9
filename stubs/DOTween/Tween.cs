// Small working replacement for the DOTween library: tweens that really run over the frames that
// the engine stand-in steps, ticked from a hidden updater object as DOTween does. Only what the
// game's scripts call is here.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, OutQuad, OutBack, OutBounce }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast }

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onStart, onComplete;
        internal bool started, killed, paused;
        internal int createdFrame;

        public void Play() { paused = false; }
        public void Pause() { paused = true; }

        /// <summary>Takes the start value; called when the tween starts after its delay.</summary>
        internal abstract void Begin();
        /// <summary>Applies the eased position from 0 (start) to 1 (end).</summary>
        internal abstract void Apply(float t);

        /// <summary>Advances by dt; false once the tween is over (completed or killed).</summary>
        internal bool Tick(float dt)
        {
            if (killed) return false;
            if (target is UnityEngine.Object o && !o) return false;
            if (paused || createdFrame == Engine.frame) return true;
            if (delay > 0)
            {
                delay -= dt;
                if (delay > 0) return true;
                dt = -delay;
                delay = 0;
            }
            if (!started)
            {
                started = true;
                Begin();
                onStart?.Invoke();
                if (killed) return false;
            }
            elapsed += dt;
            while (elapsed >= duration)
            {
                completedLoops++;
                if (loops != -1 && completedLoops >= loops)
                {
                    Apply(loopType == LoopType.Yoyo && completedLoops % 2 == 0 ? 0 : 1);
                    killed = true;
                    onComplete?.Invoke();
                    return false;
                }
                if (duration <= 0) break;
                elapsed -= duration;
            }
            float t = duration <= 0 ? 1 : Eased(elapsed / duration);
            bool back = loopType == LoopType.Yoyo && completedLoops % 2 == 1;
            Apply(back ? Eased(1 - elapsed / duration) : t);
            return true;
        }

        float Eased(float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutBack:
                    {
                        const float s = 1.70158f;
                        t -= 1;
                        return t * t * ((s + 1) * t + s) + 1;
                    }
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f;
                    return 7.5625f * t * t + 0.984375f;
                default: return -t * (t - 2);
            }
        }
    }

    public class Tweener : Tween
    {
        internal Func<Vector3> getter;
        internal Action<Vector3> setter;
        internal Vector3 from, to;
        internal Func<Vector3, Vector3, float, Vector3> evaluate;
        internal Func<Vector3, Vector3> endFromStart;

        internal override void Begin()
        {
            from = getter();
            if (endFromStart != null) to = endFromStart(from);
        }

        internal override void Apply(float t)
        {
            setter(evaluate != null ? evaluate(from, to, t) : from + (to - from) * t);
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>loops of -1 repeat for ever; such a tween never completes.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease == Ease.Unset ? Ease.OutQuad : ease; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class DOTween
    {
        static readonly List<Tween> _tweens = new List<Tween>();
        static TweenUpdater _updater;

        internal static T Add<T>(T t, object target) where T : Tween
        {
            if (!_updater)
            {
                _tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _updater = go.AddComponent<TweenUpdater>();
            }
            t.target = target;
            t.createdFrame = Engine.frame;
            _tweens.Add(t);
            return t;
        }

        /// <summary>Stops the target's tweens without completing them.</summary>
        public static int Kill(object target)
        {
            // Unlike DOTween.Kill, this has no complete flag, and it matches the given object only
            // against each tween's target, not against ids set on tweens.
            int n = 0;
            foreach (Tween t in _tweens)
            {
                if (t.killed || !ReferenceEquals(t.target, target)) continue;
                t.killed = true;
                n++;
            }
            return n;
        }

        internal static void Update(float dt)
        {
            foreach (Tween t in _tweens.ToArray())
            {
                bool alive;
                try { alive = t.Tick(dt); }
                catch (Exception e)
                {
                    Engine.Report(e);
                    alive = false;
                }
                if (!alive) _tweens.Remove(t);
            }
        }
    }

    /// <summary>The hidden object whose Update ticks every tween once a frame.</summary>
    public class TweenUpdater : MonoBehaviour
    {
        void Update() { DOTween.Update(Time.deltaTime); }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>DOTween's generic tweener; here only its name, for the scripts that import it.</summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener { }
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>
    /// Empty in this stub, while DOTween's VectorOptions carry settings such as an axis constraint
    /// and snapping.
    /// </summary>
    public struct VectorOptions { }
    public struct FloatOptions { }
}
