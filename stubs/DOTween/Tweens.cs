// Stand-in for DOTween (DG.Tweening): tweens that advance on the engine stand-in's frame loop
// (HostLoop.LateFrame, by HostLoop.deltaTime) and are all forgotten on HostLoop.Resetting.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InBack, OutBack, InOutBack, InElastic, OutElastic, InBounce, OutBounce }

    public abstract class Tween
    {
        const double Eps = 1e-4;
        public object id;
        public object target;
        internal float duration, delay;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true, playing = true, started, killed, relative;
        internal TweenCallback onPlay, onComplete;
        double _elapsed;      // time since the (re)start, delay included
        bool _played;         // OnPlay already sent for this run

        internal abstract void Startup();       // captures the start (and relative end) values
        internal abstract void Apply(float e);   // e: eased progress, 0 = start, 1 = end (may overshoot)

        internal void Advance(float dt)
        {
            if (killed || !playing) return;
            _elapsed += dt;
            double pos = _elapsed - delay;
            if (pos < -Eps) return;
            if (!started) { Startup(); started = true; }
            if (!_played)
            {
                _played = true;
                onPlay?.Invoke();
                if (killed || !playing) return;
            }
            bool done = pos >= duration - Eps;
            Apply(done ? 1f : Easing.Evaluate(ease, (float)(Math.Max(0, pos) / duration)));
            if (!done) return;
            playing = false;
            if (autoKill) Kill();
            onComplete?.Invoke();
        }

        /// <summary>Back to the start values and playing again (with its delay unless told otherwise).</summary>
        public void Restart(bool includeDelay = true, float changeDelayTo = -1f)
        {
            if (killed) return;
            if (changeDelayTo >= 0) delay = changeDelayTo;
            if (started) Apply(0f);
            _elapsed = includeDelay ? 0 : delay;
            _played = false;
            playing = true;
        }

        /// <summary>Back to the start values, paused.</summary>
        public void Rewind(bool includeDelay = true)
        {
            if (killed) return;
            if (started) Apply(0f);
            _elapsed = includeDelay ? 0 : delay;
            _played = false;
            playing = false;
        }

        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete)
            {
                if (!started) { Startup(); started = true; }
                Apply(1f);
            }
            killed = true;
            playing = false;
            TweenManager.Remove(this);
            if (complete) onComplete?.Invoke();
        }

        public bool IsActive() => !killed;
        public bool IsPlaying() => !killed && playing;
    }

    public abstract class Tweener : Tween
    {
        /// <summary>New start and end values (and duration if given); the tween goes to the new start.</summary>
        public abstract Tweener ChangeValues(object newStartValue, object newEndValue, float newDuration = -1f);
        internal abstract void MakeFrom(bool isRelative);
    }

    sealed class TweenerCore<T> : Tweener
    {
        readonly Func<T> _get;
        readonly Action<T> _set;
        readonly Func<T, T, float, T> _lerp;   // unclamped
        readonly Func<T, T, T> _add;
        readonly T _endArg;
        T _start, _end;

        internal TweenerCore(object target, Func<T> get, Action<T> set, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            this.target = target; _get = get; _set = set; _endArg = endValue; this.duration = duration;
            _lerp = lerp; _add = add;
            TweenManager.Add(this);
        }

        internal override void Startup()
        {
            _start = _get();
            _end = relative ? _add(_start, _endArg) : _endArg;
        }

        internal override void Apply(float e) => _set(_lerp(_start, _end, e));

        internal override void MakeFrom(bool isRelative)
        {
            _end = _get();
            _start = isRelative ? _add(_end, _endArg) : _endArg;
            started = true;
            _set(_start);
        }

        public override Tweener ChangeValues(object newStartValue, object newEndValue, float newDuration = -1f)
        {
            _start = (T)newStartValue;
            _end = (T)newEndValue;
            if (newDuration >= 0) duration = newDuration;
            started = true;
            Apply(0f);
            return this;
        }
    }

    static class TweenManager
    {
        static readonly List<Tween> Active = new List<Tween>();
        static bool _hooked;

        internal static void Add(Tween t)
        {
            if (!_hooked)
            {
                _hooked = true;
                HostLoop.LateFrame += Update;
                HostLoop.Resetting += Clear;
            }
            Active.Add(t);
        }

        internal static void Remove(Tween t) => Active.Remove(t);

        internal static List<Tween> All => Active;

        internal static bool TargetGone(Tween t) => t.target is UnityEngine.Object o && o == null;   // destroyed

        static void Clear()
        {
            foreach (Tween t in Active) { t.killed = true; t.playing = false; }
            Active.Clear();
        }

        static void Update()
        {
            Exception first = null;   // every tween advances; the first callback error is passed on afterwards
            foreach (Tween t in Active.ToArray())
            {
                if (t.killed) continue;
                if (TargetGone(t)) { t.Kill(); continue; }
                try { t.Advance(HostLoop.deltaTime); }
                catch (Exception e) { first = first ?? e; }
            }
            // DOTween in its default safe mode catches an error thrown by a tween callback and
            // logs it as a warning, while this stub throws it out of the frame loop once every
            // tween has advanced.
            if (first != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(first).Throw();
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float e) => a + (b - a) * e;
        internal static float Lerp(float a, float b, float e) => a + (b - a) * e;
        internal static Vector3 Add(Vector3 a, Vector3 b) => a + b;
        internal static float Add(float a, float b) => a + b;

        internal static Tweener Vector(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration) =>
            new TweenerCore<Vector3>(target, get, set, end, duration, Lerp, Add);

        internal static Tweener Float(object target, Func<float> get, Action<float> set, float end, float duration) =>
            new TweenerCore<float>(target, get, set, end, duration, Lerp, Add);

        internal static Tweener Alpha(object target, Func<Color> get, Action<Color> set, float end, float duration) =>
            Float(target, () => get().a, a => { Color c = get(); set(new Color(c.r, c.g, c.b, a)); }, end, duration);
    }

    static class Easing
    {
        const float S = 1.70158f, S2 = S * 1.525f;
        const float Pi = (float)Math.PI;

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Pi / 2f);
                case Ease.OutSine: return (float)Math.Sin(t * Pi / 2f);
                case Ease.InOutSine: return -((float)Math.Cos(Pi * t) - 1f) / 2f;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: { float u = 1f - t; return 1f - u * u * u; }
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
                case Ease.InBack: return t * t * ((S + 1f) * t - S);
                case Ease.OutBack: { float u = t - 1f; return u * u * ((S + 1f) * u + S) + 1f; }
                case Ease.InOutBack:
                    if (t < 0.5f) { float u = 2f * t; return u * u * ((S2 + 1f) * u - S2) / 2f; }
                    else { float u = 2f * t - 2f; return (u * u * ((S2 + 1f) * u + S2) + 2f) / 2f; }
                case Ease.InElastic: return 1f - OutElastic(1f - t);
                case Ease.OutElastic: return OutElastic(t);
                case Ease.InBounce: return 1f - OutBounce(1f - t);
                case Ease.OutBounce: return OutBounce(t);
                default: return 1f - (1f - t) * (1f - t);   // Unset and OutQuad: DOTween's default ease
            }
        }

        static float OutElastic(float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3))) + 1f;
        }

        static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }

    public static class DOTween
    {
        /// <summary>Restarts every live tween with this id; returns how many.</summary>
        public static int Restart(object id, bool includeDelay = true, float changeDelayTo = -1f)
        {
            List<Tween> found = TweensById(id);
            foreach (Tween t in found) t.Restart(includeDelay, changeDelayTo);
            return found.Count;
        }

        /// <summary>The live tweens (playing, paused or completed but not killed, target not destroyed) with this id.</summary>
        public static List<Tween> TweensById(object id, bool playingOnly = false)
        {
            // With no match this stub returns an empty list, while DOTween's TweensById returns
            // null.
            List<Tween> found = new List<Tween>();
            foreach (Tween t in TweenManager.All)
                if (!t.killed && !TweenManager.TargetGone(t) && Equals(t.id, id) && (!playingOnly || t.playing)) found.Add(t);
            return found;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { t.onPlay = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        /// <summary>Turns the tween around: the target jumps to the given value now and tweens back to where it was.</summary>
        public static T From<T>(this T t, bool isRelative = false) where T : Tweener { t.MakeFrom(isRelative); return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            TweenManager.Vector(t, () => t.position, v => t.position = snapping ? Round(v) : v, endValue, duration);

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            TweenManager.Vector(t, () => t.localScale, v => t.localScale = v, endValue, duration);

        public static Tweener DOFade(this Graphic g, float endValue, float duration) =>
            TweenManager.Alpha(g, () => g.color, c => g.color = c, endValue, duration);

        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration) =>
            TweenManager.Alpha(r, () => r.color, c => r.color = c, endValue, duration);

        static Vector3 Round(Vector3 v) => new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
    }
}
