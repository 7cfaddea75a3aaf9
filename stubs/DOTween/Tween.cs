// Replacement for DOTween (DG.Tweening), the tween library the game animates with: a small tween
// engine driven frame by frame by the Unity stand-in. This file holds the tween types, the static
// DOTween class and the updater that advances every playing tween once per frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    // Eases not implemented here act as Linear.
    public enum Ease
    {
        OutQuad
    }

    public enum LoopType
    {
        Restart, Yoyo
    }

    public abstract class Tween
    {
        internal object target;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool isRelative;
        internal bool autoKill = true;
        internal TweenCallback onComplete;
        internal bool isPlaying = true;
        internal bool isStarted;
        internal bool isComplete;
        internal bool isKilled;
        internal bool isNested;
        // Time since the tween was (re)started, delay included.
        internal float elapsed;

        // Length of one loop.
        internal abstract float Duration { get; }

        // Whole length; infinite loops never end.
        internal float FullDuration => delay + (loops < 0 ? float.PositiveInfinity : loops * Duration);

        internal bool TargetDestroyed => target is UnityEngine.Object o && o == null;

        // Captures the start values, once the delay has passed.
        internal virtual void Begin()
        {
        }

        // Puts the target back to the start values.
        internal abstract void Rewind();

        // Shows the state at the given time within the given loop (+infinity: end of that loop).
        internal abstract void Goto(int loop, float time);

        internal void SetElapsed(float time)
        {
            elapsed = time;
            if (isComplete || time < delay)
            {
                return;
            }
            BeginOnce();
            float d = Duration;
            float local = time - delay;
            if (d <= 0f || (loops >= 0 && local >= loops * d))
            {
                Finish();
                return;
            }
            int loop = (int)(local / d);
            Goto(loop, local - loop * d);
        }

        // Jumps to the end, then kills (if auto-kill) and calls OnComplete.
        internal void Finish()
        {
            if (isComplete || isKilled)
            {
                return;
            }
            BeginOnce();
            Goto(Mathf.Max(loops, 1) - 1, float.PositiveInfinity);
            isComplete = true;
            isPlaying = false;
            if (autoKill && !isNested)
            {
                Kill();
            }
            DOTween.Fire(onComplete);
        }

        internal void BeginOnce()
        {
            if (!isStarted)
            {
                isStarted = true;
                Begin();
            }
        }

        internal virtual bool Complete(bool withCallbacks)
        {
            Finish();
            return true;
        }

        internal virtual void Reset()
        {
            elapsed = 0f;
            isStarted = false;
            isComplete = false;
        }

        internal bool Restart(bool includeDelay)
        {
            if (isKilled)
            {
                return false;
            }
            if (isStarted)
            {
                Rewind();
            }
            Reset();
            elapsed = includeDelay ? 0f : delay;
            isPlaying = true;
            return true;
        }

        internal bool Play()
        {
            if (isPlaying || isComplete || isKilled)
            {
                return false;
            }
            isPlaying = true;
            return true;
        }

        internal void Kill()
        {
            if (isKilled)
            {
                return;
            }
            isKilled = true;
            isPlaying = false;
            DOTween.Remove(this);
        }
    }

    public abstract class Tweener : Tween
    {
        internal float duration;

        internal override float Duration => duration;

        internal static float Evaluate(Ease ease, float p) =>
            ease == Ease.OutQuad ? p * (2f - p) : p;
    }

    // Tweens one value read and written through getter and setter. lerp maps (start, end, eased
    // progress) to a value; add is null when the value type does not add (SetRelative does nothing).
    internal sealed class ValueTweener<T>(Func<T> getter, Action<T> setter, Func<T, T, float, T> lerp,
        Func<T, T, T> add, T endValue) : Tweener
    {
        private T start;
        private T end;

        internal override void Begin()
        {
            if (TargetDestroyed)
            {
                return;
            }
            start = getter();
            end = isRelative && add != null ? add(start, endValue) : endValue;
        }

        internal override void Rewind()
        {
            if (!TargetDestroyed)
            {
                setter(start);
            }
        }

        internal override void Goto(int loop, float time)
        {
            float p = duration > 0f ? Mathf.Clamp01(time / duration) : 1f;
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                p = 1f - p;
            }
            if (!TargetDestroyed)
            {
                setter(lerp(start, end, Evaluate(ease, p)));
            }
        }
    }

    public sealed class Sequence : Tween
    {
        // A part is a tween, a callback or an interval; parts play one after another.
        private sealed class Part
        {
            internal Tween tween;
            internal TweenCallback callback;
            internal float interval;
            internal bool done;

            internal float Length => tween != null ? tween.FullDuration : interval;
        }

        private readonly List<Part> parts = new List<Part>();
        private int loop;
        private bool skipCallbacks;

        internal Sequence()
        {
        }

        internal Sequence AddPart(Tween tween, TweenCallback callback, float interval)
        {
            parts.Add(new Part { tween = tween, callback = callback, interval = interval });
            return this;
        }

        internal override float Duration => parts.Sum(p => p.Length);

        // Children go back in reverse order, so the first one's start value wins.
        internal override void Rewind() =>
            parts.Where(p => p.tween != null && p.tween.isStarted).Reverse().ToList().ForEach(p => p.tween.Rewind());

        internal override void Reset()
        {
            base.Reset();
            loop = 0;
            skipCallbacks = false;
            ResetParts();
        }

        private void ResetParts()
        {
            foreach (Part p in parts)
            {
                p.done = false;
                p.tween?.Reset();
            }
        }

        // Yoyo sequences replay forwards, like Restart.
        internal override void Goto(int loop, float time)
        {
            while (this.loop < loop)
            {
                RunTo(float.PositiveInfinity);
                Rewind();
                ResetParts();
                this.loop++;
            }
            RunTo(time);
        }

        private void RunTo(float time)
        {
            float start = 0f;
            for (int i = 0; i < parts.Count && !isKilled; i++)
            {
                Part p = parts[i];
                if (!p.done)
                {
                    if (time < start)
                    {
                        return;
                    }
                    if (p.tween != null)
                    {
                        p.tween.SetElapsed(time - start);
                        p.done = p.tween.isComplete;
                    }
                    else
                    {
                        p.done = time >= start + p.interval;
                        if (p.done && p.callback != null && !skipCallbacks)
                        {
                            DOTween.Fire(p.callback);
                        }
                    }
                    if (!p.done)
                    {
                        return;
                    }
                }
                start += p.Length;
            }
        }

        internal override bool Complete(bool withCallbacks)
        {
            skipCallbacks = !withCallbacks;
            Finish();
            skipCallbacks = false;
            return true;
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static DOTweenUpdater updater;

        public static Sequence Sequence()
        {
            var s = new Sequence();
            Add(s);
            return s;
        }

        public static int Restart(object targetOrId, bool includeDelay = true) =>
            ForTarget(targetOrId, t => t.Restart(includeDelay));

        public static int Play(object targetOrId) => ForTarget(targetOrId, t => t.Play());

        public static int KillAll()
        {
            Tween[] all = tweens.ToArray();
            Array.ForEach(all, t => t.Kill());
            return all.Length;
        }

        internal static Tweener To<T>(object target, Func<T> getter, Action<T> setter, Func<T, T, float, T> lerp,
            Func<T, T, T> add, T endValue, float duration)
        {
            var t = new ValueTweener<T>(getter, setter, lerp, add, endValue) { target = target, duration = duration };
            Add(t);
            if (duration <= 0f)
            {
                // Applied at once; OnComplete follows on the next update pass.
                t.BeginOnce();
                t.Goto(0, float.PositiveInfinity);
            }
            return t;
        }

        internal static Tweener To(object target, Func<float> getter, Action<float> setter, float endValue,
            float duration) => To(target, getter, setter, (a, b, t) => a + (b - a) * t, (a, b) => a + b, endValue, duration);

        internal static Tweener To(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue,
            float duration) => To(target, getter, setter, (a, b, t) => a + (b - a) * t, (a, b) => a + b, endValue, duration);

        internal static Tweener To(object target, Func<Color> getter, Action<Color> setter, Color endValue,
            float duration) => To(target, getter, setter, (a, b, t) => a + (b - a) * t, (a, b) => a + b, endValue, duration);

        internal static void Add(Tween t)
        {
            if (updater == null)
            {
                var go = new GameObject("[DOTween]");
                updater = go.AddComponent<DOTweenUpdater>();
                UnityEngine.Object.DontDestroyOnLoad(go);
            }
            tweens.Add(t);
        }

        internal static void Remove(Tween t) => tweens.Remove(t);

        // The tween is now driven by a sequence only.
        internal static void Nest(Tween t)
        {
            tweens.Remove(t);
            t.isNested = true;
            t.isPlaying = true;
            if (t.loops < 0)
            {
                t.loops = 1;
            }
        }

        // Applies action to every live top-level tween whose target equals target; counts the trues.
        internal static int ForTarget(object target, Func<Tween, bool> action) => target == null ? 0
            : tweens.ToArray().Count(t => !t.isKilled && Equals(t.target, target) && action(t));

        internal static void Fire(TweenCallback callback) => callback?.Invoke();

        internal static void Update(float deltaTime)
        {
            // A snapshot: callbacks create and kill tweens; new ones are first advanced next pass.
            // A callback error does not stop the pass; the first one is rethrown at its end.
            ExceptionDispatchInfo error = null;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.isKilled || t.isNested)
                {
                    continue;
                }
                try
                {
                    if (t.TargetDestroyed)
                    {
                        t.Kill();
                    }
                    else if (t.isPlaying)
                    {
                        t.SetElapsed(t.elapsed + deltaTime);
                    }
                }
                catch (Exception e)
                {
                    error = error ?? ExceptionDispatchInfo.Capture(e);
                }
            }
            error?.Throw();
        }
    }

    internal sealed class DOTweenUpdater : MonoBehaviour
    {
        private void Update() => DOTween.Update(Time.deltaTime);
    }
}
