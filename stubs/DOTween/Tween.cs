// Stand-in for DOTween (DG.Tweening), which can't be used here: Tween, Tweener and Sequence. A
// tween takes its start value when it starts running, moves forward in its own time, loops by
// restarting, and is set exactly to its end value when it completes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        // Slack for float sums of frame times: 18 frames of 1/60 s end a 0.3 s tween.
        internal const float Epsilon = 0.00001f;

        internal float duration;
        internal int loops = 1;
        internal Ease easeType = EaseCurve.Default;
        internal bool autoKill = true;
        internal bool active = true;
        internal bool startupDone;
        internal bool isComplete;
        internal Sequence sequenceParent;
        internal int createdFrame;
        internal float position;
        internal int completedLoops;

        internal Tween()
        {
        }

        /// <summary>Settings can't change once the tween has started or sits in a Sequence.</summary>
        internal bool Locked
        {
            get { return startupDone || sequenceParent != null; }
        }

        /// <summary>Takes the start values; false when the target is gone.</summary>
        internal abstract bool Startup();

        /// <summary>Moves from position to 'to' within the current loop; false when the target is gone.</summary>
        internal abstract bool MoveTo(float to, bool atEnd);

        /// <summary>Goes back to the start of a loop.</summary>
        internal abstract void Rewind();

        /// <summary>
        /// Moves the tween forward by deltaTime, through its loops; toEnd runs it to completion. Returns
        /// false when a target was found destroyed.
        /// </summary>
        internal bool Advance(float deltaTime, bool toEnd)
        {
            if (!startupDone)
            {
                startupDone = true;
                if (!Startup())
                {
                    return false;
                }
            }
            float remaining = deltaTime;
            while (active && !isComplete)
            {
                float to = position + remaining;
                bool loopEnds = toEnd || to >= duration - Epsilon;
                remaining = loopEnds ? Math.Max(0, to - duration) : 0;
                if (loopEnds)
                {
                    to = duration;
                }
                if (!MoveTo(to, loopEnds))
                {
                    return false;
                }
                position = to;
                if (!active || !loopEnds)
                {
                    return true;
                }
                completedLoops++;
                if (loops >= 0 && completedLoops >= loops)
                {
                    isComplete = true;
                    return true;
                }
                position = 0;
                Rewind();
                if (duration <= 0)
                {
                    // An endless loop of no length plays once a frame.
                    return true;
                }
            }
            return true;
        }

        /// <summary>Brings a nested tween back to its start when its Sequence loops.</summary>
        internal void ResetForLoop()
        {
            position = 0;
            completedLoops = 0;
            isComplete = false;
            if (startupDone)
            {
                Rewind();
            }
        }

        internal virtual void KillNow()
        {
            active = false;
            TweenManager.Remove(this);
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener()
        {
        }
    }

    /// <summary>Tweens one value of a target (a Transform or a Graphic) from its start to an end value.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly UnityEngine.Object target;
        private readonly Func<T> getter;
        private readonly Action<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private readonly T endValue;
        private T startValue;

        internal ValueTweener(UnityEngine.Object target, Func<T> getter, Action<T> setter, T endValue,
            float duration, Func<T, T, float, T> lerp)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = Math.Max(0, duration);
            this.lerp = lerp;
        }

        internal override bool Startup()
        {
            if (target == null)
            {
                return false;
            }
            startValue = getter();
            return true;
        }

        internal override bool MoveTo(float to, bool atEnd)
        {
            if (target == null)
            {
                return false;
            }
            if (atEnd)
            {
                setter(endValue);
            }
            else
            {
                setter(lerp(startValue, endValue, EaseCurve.Evaluate(easeType, to / duration)));
            }
            return true;
        }

        internal override void Rewind()
        {
            if (target != null)
            {
                setter(startValue);
            }
        }
    }

    /// <summary>
    /// Tweens, intervals and callbacks one after another. Its items are fixed once it starts; it
    /// plays its timeline linearly (DOTween's default ease for sequences).
    /// </summary>
    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            internal float start;
            internal float length;
            internal Tween tween;
            internal TweenCallback callback;
            internal float given;
            internal bool done;
        }

        private readonly List<Item> items = new List<Item>();

        internal Sequence()
        {
            easeType = Ease.Linear;
        }

        internal bool CanAdd(Tween tween)
        {
            return active && !Locked && tween != null && tween != this && tween.active && tween.sequenceParent == null;
        }

        internal void AddTween(Tween tween)
        {
            tween.sequenceParent = this;
            TweenManager.Remove(tween);
            if (tween.loops < 0)
            {
                // Endless loops don't apply inside a Sequence.
                tween.loops = 1;
            }
            Item item = new Item();
            item.start = duration;
            item.length = tween.duration * tween.loops;
            item.tween = tween;
            items.Add(item);
            duration += item.length;
        }

        internal void AddInterval(float interval)
        {
            duration += Math.Max(0, interval);
        }

        internal void AddCallback(TweenCallback callback)
        {
            Item item = new Item();
            item.start = duration;
            item.callback = callback;
            items.Add(item);
        }

        internal override bool Startup()
        {
            return true;
        }

        internal override bool MoveTo(float to, bool atEnd)
        {
            foreach (Item item in items)
            {
                if (!active)
                {
                    return true;
                }
                if (item.done || (!atEnd && to < item.start - Epsilon))
                {
                    continue;
                }
                if (item.callback != null)
                {
                    item.done = true;
                    Invoke(item.callback);
                    continue;
                }
                if (item.tween == null)
                {
                    item.done = true;
                    continue;
                }
                bool reachesEnd = atEnd || to >= item.start + item.length - Epsilon;
                float local = Math.Max(0, Math.Min(to - item.start, item.length));
                float step = Math.Max(0, local - item.given);
                item.given = Math.Max(item.given, local);
                if (!item.tween.Advance(step, reachesEnd))
                {
                    // A nested tween whose target is gone leaves the Sequence, which goes on
                    // (DOTween's NestedTweenFailureBehaviour.TryToPreserveSequence).
                    item.tween.active = false;
                    item.tween = null;
                    item.done = true;
                    continue;
                }
                if (item.tween.isComplete)
                {
                    item.done = true;
                }
            }
            return true;
        }

        internal override void Rewind()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                Item item = items[i];
                item.done = false;
                item.given = 0;
                if (item.tween != null && item.tween.active)
                {
                    item.tween.ResetForLoop();
                }
            }
        }

        internal override void KillNow()
        {
            base.KillNow();
            foreach (Item item in items)
            {
                if (item.tween != null && item.tween.active)
                {
                    item.tween.KillNow();
                }
            }
        }

        /// <summary>Safe mode: an error in a callback is logged and the Sequence goes on.</summary>
        private void Invoke(TweenCallback callback)
        {
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: an error inside a tween callback was taken care of > " + e);
            }
        }
    }
}
