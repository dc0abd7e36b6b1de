// Small replacement for DOTween: only the members src/ calls. Tweens interpolate linearly as the
// stand-in's frame loop advances time; a Sequence plays its appended tweens one after another.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
    public struct ColorOptions { }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener
    {
        readonly DOGetter<T1> getter;
        readonly DOSetter<T1> setter;
        readonly T2 endValue;
        readonly Func<T1, T2, float, T1> lerp;
        T1 startValue;
        bool started;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, Func<T1, T2, float, T1> lerp)
        {
            this.getter = getter; this.setter = setter; this.endValue = endValue; this.duration = duration; this.lerp = lerp;
        }

        internal override void Goto(float t)
        {
            if (!started) { started = true; startValue = getter(); }
            setter(lerp(startValue, endValue, duration <= 0 ? 1 : Math.Clamp(t / duration, 0, 1)));
        }
        internal override bool Started => started;
    }
}

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal float duration, position;
        internal bool playing = true, backwards, autoKill = true, killed;
        internal int loops = 1, completedLoops;
        internal object target;
        internal abstract void Goto(float t);
        internal abstract bool Started { get; }

        internal void Step(float dt)
        {
            if (!playing || killed) return;
            position += backwards ? -dt : dt;
            if (!backwards && position >= duration)
            {
                if (loops < 0 || completedLoops + 1 < loops)
                {
                    completedLoops++;
                    position = duration > 0 ? position - duration : 0;
                }
                else
                {
                    position = duration;
                    playing = false;
                }
            }
            else if (backwards && position <= 0)
            {
                position = 0;
                playing = false;
            }
            Goto(position);
            if (!playing && !backwards && autoKill) Kill();
        }

        public bool IsPlaying() => playing && !killed;
        public void Pause() => playing = false;
        public void PlayForward() { backwards = false; playing = position < duration || loops < 0; }
        public void PlayBackwards() { backwards = true; playing = position > 0; }
        /// <summary>
        /// includeDelay is ignored because this stub has no delays; in DOTween it decides whether a
        /// start delay is rewound too.
        /// </summary>
        public void Rewind(bool includeDelay = true) { position = 0; completedLoops = 0; playing = false; Goto(0); }
        public void Kill() { killed = true; DOTween.tweens.Remove(this); }
    }

    public abstract class Tweener : Tween { }

    public class Sequence : Tween
    {
        readonly List<(float start, Tween tween)> items = new List<(float, Tween)>();
        public Sequence Append(Tween t)
        {
            DOTween.tweens.Remove(t);
            items.Add((duration, t));
            duration += t.duration;
            return this;
        }
        internal override bool Started => items.Exists(i => i.tween.Started);
        internal override void Goto(float t)
        {
            for (int i = items.Count - 1; i >= 0; i--)
                if (t < items[i].start && items[i].tween.Started) items[i].tween.Goto(0);
            foreach (var (start, tween) in items)
                if (t >= start) tween.Goto(Math.Min(t - start, tween.duration));
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static T Add<T>(T t) where T : Tween { tweens.Add(t); return t; }

        public static Sequence Sequence() => Add(new Sequence());
        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Add(new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration, (a, b, t) => t >= 1 ? b : a + (b - a) * t));
        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) =>
            Add(new TweenerCore<Color, Color, ColorOptions>(getter, setter, endValue, duration, (a, b, t) => t >= 1 ? b : Color.Lerp(a, b, t)));

        internal static void Update(float dt) { foreach (var t in tweens.ToArray()) t.Step(dt); }
        internal static void KillAll() => tweens.Clear();
    }

    public static class TweenSettingsExtensions
    {
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        /// <summary>
        /// The target is only stored and nothing here reads it. In DOTween it lets calls such as
        /// DOTween.Kill(target) find the tween.
        /// </summary>
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
    }

    public static class ShortcutExtensions46
    {
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this UnityEngine.UI.Graphic target, Color endValue, float duration) =>
            DOTween.To(() => target.color, c => target.color = c, endValue, duration).SetTarget(target);
    }
}
