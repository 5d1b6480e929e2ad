// Stand-in for the DOTween tweening library: tweens of floats, vectors and colours driven by the
// engine stand-in's frames, with the eases, loops, delays, callbacks and shortcut methods src/ uses.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Plugins.Options
{
    /// <summary>Tags naming what kind of value a TweenerCore animates.</summary>
    public struct FloatOptions { }
    public struct VectorOptions { }
    public struct ColorOptions { }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum LoopType { Restart, Yoyo, Incremental }

    /// <summary>Unset means the default ease, OutQuad.</summary>
    public enum Ease
    {
        /// <summary>
        /// The Flash, InFlash, OutFlash and InOutFlash eases and DOTween's internal members are
        /// absent from this enum.
        /// </summary>
        Unset, Linear,
        InSine, OutSine, InOutSine,
        InQuad, OutQuad, InOutQuad,
        InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart,
        InQuint, OutQuint, InOutQuint,
        InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic,
        InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce,
    }

    public abstract class Tween
    {
        private const float Epsilon = 1e-5f;

        /// <summary>
        /// These are public properties here, whereas DOTween exposes such values through methods
        /// such as Duration(), Elapsed() and Delay(); elapsed here covers only the current loop.
        /// </summary>
        public float duration { get; internal set; }
        /// <summary>Time played in the current loop.</summary>
        public float elapsed { get; internal set; }
        public float delay { get; internal set; }
        public Ease ease { get; internal set; } = Ease.OutQuad;

        internal object target;
        internal UnityEngine.GameObject link;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal bool relative, independentUpdate, playing = true, killed, started;
        internal float delayElapsed;
        internal TweenCallback onComplete;

        /// <summary>Reads the start value (first update after the delay).</summary>
        internal virtual void Begin() { }
        /// <summary>Sets the value for a position 0..1 along the tween, before easing.</summary>
        internal virtual void Apply(float position) { }
        /// <summary>Incremental loops: the next loop starts where this one ended.</summary>
        internal virtual void NextIncrement() { }

        /// <summary>
        /// Pause and Play return nothing here, whereas DOTween's Pause and Play return the tween so
        /// calls can be chained.
        /// </summary>
        public void Pause() { playing = false; }
        public void Play() { playing = true; }

        /// <summary>Stops the tween; with complete, it first jumps to its end and calls OnComplete.</summary>
        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (!complete) { TweenManager.Remove(this); return; }
            if (!started) { started = true; Begin(); }
            if (loops > 0)
            {
                while (completedLoops < loops - 1)
                {
                    completedLoops++;
                    if (loopType == LoopType.Incremental) NextIncrement();
                }
            }
            completedLoops++;
            Finish();
        }

        internal void Update(float dt)
        {
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay - Epsilon) return;
                dt = Math.Max(0f, delayElapsed - delay);
                delayElapsed = delay;
            }
            if (!started) { started = true; Begin(); }
            elapsed += dt;
            while (elapsed >= duration - Epsilon)
            {
                completedLoops++;
                if (loops >= 0 && completedLoops >= loops) { Finish(); return; }
                elapsed = duration > 0f ? Math.Max(0f, elapsed - duration) : 0f;
                if (loopType == LoopType.Incremental) NextIncrement();
                if (duration <= 0f) break;
            }
            float t = duration > 0f ? elapsed / duration : 1f;
            Apply(loopType == LoopType.Yoyo && completedLoops % 2 == 1 ? 1f - t : t);
        }

        // completedLoops already counts the last loop.
        private void Finish()
        {
            elapsed = duration;
            Apply(loopType == LoopType.Yoyo && (completedLoops - 1) % 2 == 1 ? 0f : 1f);
            TweenManager.Remove(this);
            if (onComplete != null) onComplete();
        }
    }

    public abstract class Tweener : Tween { }

    /// <summary>Runs every tween once a frame and forgets them all when the engine resets.</summary>
    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            Engine.FrameUpdaters += UpdateAll;
            Engine.Resetting += () =>
            {
                foreach (Tween t in tweens) t.killed = true;
                tweens.Clear();
            };
        }

        internal static T Add<T>(T tween, object target) where T : Tween
        {
            tween.target = target;
            tweens.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween)
        {
            tween.killed = true;
            tweens.Remove(tween);
        }

        private static void UpdateAll()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed) continue;
                if (t.target is UnityEngine.Object o && o == null || (object)t.link != null && t.link == null) { Remove(t); continue; }
                if (!t.playing) continue;
                t.Update(t.independentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
            }
        }

        /// <summary>Does what to each live tween whose target is that object; returns how many.</summary>
        internal static int ForTarget(object target, Action<Tween> what)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed || !ReferenceEquals(t.target, target)) continue;
                what(t);
                n++;
            }
            return n;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float c1 = 1.70158f, c2 = c1 * 1.525f, c3 = c1 + 1f;
            const float c4 = 2f * Mathf.PI / 3f, c5 = 2f * Mathf.PI / 4.5f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
                case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2f);
                case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
                case Ease.InQuad: return In(t, 2);
                case Ease.Unset:
                case Ease.OutQuad: return Out(t, 2);
                case Ease.InOutQuad: return InOut(t, 2);
                case Ease.InCubic: return In(t, 3);
                case Ease.OutCubic: return Out(t, 3);
                case Ease.InOutCubic: return InOut(t, 3);
                case Ease.InQuart: return In(t, 4);
                case Ease.OutQuart: return Out(t, 4);
                case Ease.InOutQuart: return InOut(t, 4);
                case Ease.InQuint: return In(t, 5);
                case Ease.OutQuint: return Out(t, 5);
                case Ease.InOutQuint: return InOut(t, 5);
                case Ease.InExpo: return t <= 0f ? 0f : Pow(2f, 10f * t - 10f);
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - Pow(2f, -10f * t);
                case Ease.InOutExpo:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    return t < 0.5f ? Pow(2f, 20f * t - 10f) / 2f : (2f - Pow(2f, -20f * t + 10f)) / 2f;
                case Ease.InCirc: return 1f - Sqrt(1f - t * t);
                case Ease.OutCirc: return Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.InOutCirc:
                    return t < 0.5f ? (1f - Sqrt(1f - 4f * t * t)) / 2f : (Sqrt(1f - (-2f * t + 2f) * (-2f * t + 2f)) + 1f) / 2f;
                // The elastic curves here depend on t alone, whereas DOTween's take an amplitude
                // and a period, with the period derived from the tween's duration when none is
                // given.
                case Ease.InElastic:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    return -Pow(2f, 10f * t - 10f) * Mathf.Sin((t * 10f - 10.75f) * c4);
                case Ease.OutElastic:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    return Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * c4) + 1f;
                case Ease.InOutElastic:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    return t < 0.5f
                        ? -(Pow(2f, 20f * t - 10f) * Mathf.Sin((20f * t - 11.125f) * c5)) / 2f
                        : Pow(2f, -20f * t + 10f) * Mathf.Sin((20f * t - 11.125f) * c5) / 2f + 1f;
                // The Back eases always use the fixed overshoot c1, which is DOTween's default,
                // because SetEase here takes no overshoot argument.
                case Ease.InBack: return c3 * t * t * t - c1 * t * t;
                case Ease.OutBack: return 1f + c3 * Pow(t - 1f, 3f) + c1 * Pow(t - 1f, 2f);
                case Ease.InOutBack:
                    return t < 0.5f
                        ? Pow(2f * t, 2f) * ((c2 + 1f) * 2f * t - c2) / 2f
                        : (Pow(2f * t - 2f, 2f) * ((c2 + 1f) * (t * 2f - 2f) + c2) + 2f) / 2f;
                case Ease.InBounce: return 1f - OutBounce(1f - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce: return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) / 2f : (1f + OutBounce(2f * t - 1f)) / 2f;
                default: return t;
            }
        }

        private static float Pow(float a, float b) { return (float)Math.Pow(a, b); }
        private static float Sqrt(float a) { return (float)Math.Sqrt(Math.Max(0f, a)); }
        private static float In(float t, int p) { return Pow(t, p); }
        private static float Out(float t, int p) { return 1f - Pow(1f - t, p); }
        private static float InOut(float t, int p) { return t < 0.5f ? Pow(2f, p - 1) * Pow(t, p) : 1f - Pow(-2f * t + 2f, p) / 2f; }

        private static float OutBounce(float t)
        {
            const float n1 = 7.5625f, d1 = 2.75f;
            if (t < 1f / d1) return n1 * t * t;
            if (t < 2f / d1) { t -= 1.5f / d1; return n1 * t * t + 0.75f; }
            if (t < 2.5f / d1) { t -= 2.25f / d1; return n1 * t * t + 0.9375f; }
            t -= 2.625f / d1;
            return n1 * t * t + 0.984375f;
        }
    }

    /// <summary>A wait of some seconds that ends with its OnComplete (DOVirtual.DelayedCall).</summary>
    internal sealed class DelayedCallTween : Tween { }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// Only the one-argument SetEase exists here; DOTween also has overloads taking an
        /// overshoot, or an amplitude and a period.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease == Ease.Unset ? Ease.OutQuad : ease; return t; }
        /// <summary>The end value given is added to the start value read when the tween starts.</summary>
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }
        /// <summary>loops -1 repeats forever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }
        /// <summary>True: the tween runs on unscaled time, ignoring Time.timeScale.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.independentUpdate = isIndependentUpdate; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        /// <summary>The tween is killed once that object is destroyed.</summary>
        public static T SetLink<T>(this T t, UnityEngine.GameObject gameObject) where T : Tween { t.link = gameObject; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class DOTween
    {
        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Tweens.OfFloat(null, getter, setter, endValue, duration);
        }
    }

    public static class DOVirtual
    {
        /// <summary>Calls callback after delay seconds, of real time when ignoreTimeScale.</summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            var t = new DelayedCallTween { duration = delay, ease = Ease.Linear, independentUpdate = ignoreTimeScale, onComplete = callback };
            return TweenManager.Add(t, null);
        }
    }

    /// <summary>Builds TweenerCores for each kind of value.</summary>
    internal static class Tweens
    {
        internal static TweenerCore<float, float, FloatOptions> OfFloat(object target, DOGetter<float> getter, DOSetter<float> setter, float end, float duration)
        {
            return Make<float, FloatOptions>(target, getter, setter, end, duration, (s, c, k) => s + c * k, (s, e) => e - s);
        }

        internal static TweenerCore<Vector3, Vector3, VectorOptions> OfVector3(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 end, float duration)
        {
            return Make<Vector3, VectorOptions>(target, getter, setter, end, duration, (s, c, k) => s + c * k, (s, e) => e - s);
        }

        internal static TweenerCore<Vector2, Vector2, VectorOptions> OfVector2(object target, DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 end, float duration)
        {
            return Make<Vector2, VectorOptions>(target, getter, setter, end, duration, (s, c, k) => s + c * k, (s, e) => e - s);
        }

        internal static TweenerCore<Color, Color, ColorOptions> OfColor(object target, DOGetter<Color> getter, DOSetter<Color> setter, Color end, float duration)
        {
            return Make<Color, ColorOptions>(target, getter, setter, end, duration,
                (s, c, k) => new Color(s.r + c.r * k, s.g + c.g * k, s.b + c.b * k, s.a + c.a * k),
                (s, e) => new Color(e.r - s.r, e.g - s.g, e.b - s.b, e.a - s.a));
        }

        private static TweenerCore<T, T, TOptions> Make<T, TOptions>(object target, DOGetter<T> getter, DOSetter<T> setter, T end, float duration,
            Func<T, T, float, T> evaluate, Func<T, T, T> diff) where TOptions : struct
        {
            var t = new TweenerCore<T, T, TOptions>(getter, setter, end, evaluate, diff) { duration = duration };
            return TweenManager.Add(t, target);
        }
    }

    /// <summary>The shortcuts src/ calls; each tween's target is the object it is called on.</summary>
    public static class ShortcutExtensions
    {
        /// <summary>
        /// The move and size shortcuts here take no snapping argument, whereas DOTween's do, and
        /// values are never rounded to whole numbers.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Tweens.OfVector3(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static TweenerCore<float, float, FloatOptions> DOMoveY(this Transform target, float endValue, float duration)
        {
            return Tweens.OfFloat(target, () => target.position.y, y => { Vector3 p = target.position; p.y = y; target.position = p; }, endValue, duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Tweens.OfVector3(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static TweenerCore<float, float, FloatOptions> DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Tweens.OfFloat(target, () => target.localPosition.x, x => { Vector3 p = target.localPosition; p.x = x; target.localPosition = p; }, endValue, duration);
        }

        public static TweenerCore<float, float, FloatOptions> DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Tweens.OfFloat(target, () => target.localPosition.y, y => { Vector3 p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration);
        }

        /// <summary>Moves by byValue, adding each step to the position so other moves blend in.</summary>
        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration)
        {
            Vector3 moved = UnityEngine.Vector3.zero;
            return Tweens.OfVector3(target, () => moved, v => { target.position += v - moved; moved = v; }, byValue, duration);
        }

        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Tweens.OfFloat(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Graphic target, Color endValue, float duration)
        {
            return Tweens.OfColor(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return Tweens.OfVector2(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration);
        }

        public static TweenerCore<float, float, FloatOptions> DOFieldOfView(this Camera target, float endValue, float duration)
        {
            return Tweens.OfFloat(target, () => target.fieldOfView, f => target.fieldOfView = f, endValue, duration);
        }

        /// <summary>Kills the tweens whose target is this object; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false) { return TweenManager.ForTarget(target, t => t.Kill(complete)); }
        public static int DOPause(this Component target) { return TweenManager.ForTarget(target, t => t.Pause()); }
        public static int DOPlay(this Component target) { return TweenManager.ForTarget(target, t => t.Play()); }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>A tween of one value read through getter and written through setter (T1 and T2 are the same type here).</summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        private readonly DOGetter<T1> _getter;
        private readonly DOSetter<T1> _setter;
        private readonly T1 _endValue;
        private readonly Func<T1, T1, float, T1> _evaluate; // start + change * k
        private readonly Func<T1, T1, T1> _diff;           // end - start
        private T1 _start, _change, _end;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T1 endValue, Func<T1, T1, float, T1> evaluate, Func<T1, T1, T1> diff)
        {
            _getter = getter;
            _setter = setter;
            _endValue = endValue;
            _evaluate = evaluate;
            _diff = diff;
        }

        internal override void Begin()
        {
            _start = _getter();
            _change = relative ? _endValue : _diff(_start, _endValue);
            _end = relative ? _evaluate(_start, _change, 1f) : _endValue;
        }

        internal override void Apply(float position)
        {
            float k = TweenManager.Evaluate(ease, Math.Min(1f, Math.Max(0f, position)));
            _setter(k == 0f ? _start : k == 1f ? _end : _evaluate(_start, _change, k));
        }

        internal override void NextIncrement()
        {
            _start = _end;
            _end = _evaluate(_start, _change, 1f);
        }
    }
}
