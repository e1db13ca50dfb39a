// Stand-in for DOTween (DG.Tweening), which can't be used here: the DOTween class, callbacks, eases
// and the manager that plays every tween from one hidden MonoBehaviour, in scaled time, as
// DOTween's own component does. Nothing is drawn; tweens only set values.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>The eases the game uses, with Robert Penner's formulas as DOTween applies them.</summary>
    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        OutQuad,
        OutBack
    }

    public static class DOTween
    {
        /// <summary>A new empty Sequence, already playing (DOTween's autoplay).</summary>
        public static Sequence Sequence()
        {
            Sequence sequence = new Sequence();
            TweenManager.Add(sequence);
            return sequence;
        }
    }

    internal static class EaseCurve
    {
        // DOTween's default overshoot for the Back eases.
        private const double Overshoot = 1.70158;

        /// <summary>DOTween's default ease for tweeners (sequences play linearly).</summary>
        internal const Ease Default = Ease.OutQuad;

        internal static float Evaluate(Ease ease, float t)
        {
            double x = t;
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InSine:
                    return (float)(1 - Math.Cos(x * Math.PI / 2));
                case Ease.OutSine:
                    return (float)Math.Sin(x * Math.PI / 2);
                case Ease.OutBack:
                    x -= 1;
                    return (float)(x * x * ((Overshoot + 1) * x + Overshoot) + 1);
                case Ease.OutQuad:
                default:
                    return (float)(-x * (x - 2));
            }
        }
    }

    /// <summary>
    /// Keeps the tweens that play on their own (not nested in a Sequence) and advances them once a
    /// frame. A tween first moves on the frame after the one it was made in.
    /// </summary>
    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static DOTweenComponent driver;

        internal static void Add(Tween tween)
        {
            EnsureDriver();
            tween.createdFrame = Time.frameCount;
            tweens.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            tweens.Remove(tween);
        }

        private static void EnsureDriver()
        {
            if (driver == null)
            {
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<DOTweenComponent>();
            }
        }

        internal static void Update(float deltaTime)
        {
            if (deltaTime <= 0)
            {
                return;
            }
            int frame = Time.frameCount;
            foreach (Tween tween in tweens.ToArray())
            {
                if (!tween.active || tween.sequenceParent != null || tween.createdFrame >= frame)
                {
                    continue;
                }
                if (!tween.Advance(deltaTime, false))
                {
                    // Safe mode: the target is gone, so the tween is dropped without a word.
                    tween.KillNow();
                    continue;
                }
                if (tween.active && tween.isComplete && tween.autoKill)
                {
                    tween.KillNow();
                }
            }
        }
    }

    /// <summary>DOTween's hidden component: it drives every tween from its Update.</summary>
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            TweenManager.Update(Time.deltaTime);
        }
    }
}
