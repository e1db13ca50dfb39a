// Stand-in for DOTween (DG.Tweening), which can't be used here: the chained settings, the controls
// and the shortcuts (DO...) for Transform, RectTransform and the UI graphics the game calls.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        /// <summary>Kill the tween when it completes (the default). No effect once it has started.</summary>
        public static T SetAutoKill<T>(this T t) where T : Tween
        {
            return SetAutoKill(t, true);
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            if (t != null && t.active && !t.Locked)
            {
                t.autoKill = autoKillOnCompletion;
            }
            return t;
        }

        /// <summary>Restart loops; -1 loops forever. No effect once the tween has started.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null && t.active && !t.Locked)
            {
                t.loops = loops < 0 ? -1 : Math.Max(1, loops);
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null && t.active && t.sequenceParent == null)
            {
                t.easeType = ease == Ease.Unset ? EaseCurve.Default : ease;
            }
            return t;
        }

        /// <summary>Adds a tween at the end of the Sequence, which then owns and plays it.</summary>
        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null && s.CanAdd(t))
            {
                s.AddTween(t);
            }
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (s != null && s.active && !s.Locked)
            {
                s.AddInterval(interval);
            }
            return s;
        }

        /// <summary>Adds a callback at the end of the Sequence; it runs once when the Sequence reaches it.</summary>
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null && s.active && !s.Locked && callback != null)
            {
                s.AddCallback(callback);
            }
            return s;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Tweens play when made, so this changes nothing for a live tween.</summary>
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }

        /// <summary>Stops the tween where it is and drops it.</summary>
        public static void Kill(this Tween t)
        {
            if (t == null || !t.active || t.sequenceParent != null)
            {
                return;
            }
            t.KillNow();
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>Moves the world position.</summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.position, v => target.position = snapping ? Round(v) : v,
                endValue, duration, Lerp);
        }

        /// <summary>Rotates to the world euler angles the short way round on each axis.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, () => target.eulerAngles, v => target.rotation = Quaternion.Euler(v),
                endValue, duration, LerpAngles);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, () => target.localScale, v => target.localScale = v, endValue, duration, Lerp);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>Scales x only; y and z keep whatever they are.</summary>
        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return Make(target, () => target.localScale.x,
                x => target.localScale = new Vector3(x, target.localScale.y, target.localScale.z),
                endValue, duration, Lerp);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.anchoredPosition,
                v => target.anchoredPosition = snapping ? (Vector2)Round(v) : v, endValue, duration, Lerp);
        }

        internal static Tweener Make<T>(UnityEngine.Object target, Func<T> getter, Action<T> setter, T endValue,
            float duration, Func<T, T, float, T> lerp)
        {
            ValueTweener<T> tween = new ValueTweener<T>(target, getter, setter, endValue, duration, lerp);
            TweenManager.Add(tween);
            return tween;
        }

        // Unclamped, as eases like OutBack overshoot.
        internal static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        internal static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            return new Vector2(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t));
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t));
        }

        private static Vector3 LerpAngles(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + ShortestTurn(a.x, b.x) * t, a.y + ShortestTurn(a.y, b.y) * t,
                a.z + ShortestTurn(a.z, b.z) * t);
        }

        /// <summary>The turn from one angle to another, in (-180, 180].</summary>
        private static float ShortestTurn(float from, float to)
        {
            float turn = (to - from) % 360f;
            if (turn > 180f)
            {
                turn -= 360f;
            }
            else if (turn <= -180f)
            {
                turn += 360f;
            }
            return turn;
        }

        private static Vector3 Round(Vector3 v)
        {
            return new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
        }
    }

    /// <summary>DOTween's UI module.</summary>
    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Fade(target, endValue, duration);
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return Fade(target, endValue, duration);
        }

        private static Tweener Fade(Graphic target, float endValue, float duration)
        {
            return ShortcutExtensions.Make(target, () => target.color.a, a =>
            {
                Color c = target.color;
                target.color = new Color(c.r, c.g, c.b, a);
            }, endValue, duration, ShortcutExtensions.Lerp);
        }
    }
}
