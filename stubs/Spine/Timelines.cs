// Stand-in for the Spine runtime (spine-csharp), which can't be used here: the timeline base that
// src/Spine/ScaleTimeline.cs builds on (keyed frames, curve percent, the frame search).
namespace Spine
{
    /// <summary>A timeline whose transition from each keyframe to the next is linear.</summary>
    public abstract class CurveTimeline
    {
        protected CurveTimeline(int frameCount)
        {
        }

        public abstract void Apply(Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha);

        /// <summary>The fraction of the change in value at a fraction of the time between two keyframes.</summary>
        public float GetCurvePercent(int frameIndex, float percent)
        {
            return percent < 0 ? 0 : (percent > 1 ? 1 : percent);
        }
    }

    /// <summary>Keyed frames for one bone: each frame is ENTRIES floats, its time, x and y.</summary>
    public abstract class TranslateTimeline : CurveTimeline
    {
        public const int ENTRIES = 3;
        // From a frame's index: back to the frame before it (PREV_*), on to its own values (X, Y).
        protected const int PREV_TIME = -3;
        protected const int PREV_X = -2;
        protected const int PREV_Y = -1;
        protected const int X = 1;
        protected const int Y = 2;

        internal int boneIndex;
        internal float[] frames;

        protected TranslateTimeline(int frameCount) : base(frameCount)
        {
            frames = new float[frameCount * ENTRIES];
        }

        public void SetFrame(int frameIndex, float time, float x, float y)
        {
            int i = frameIndex * ENTRIES;
            frames[i] = time;
            frames[i + X] = x;
            frames[i + Y] = y;
        }
    }

    public static class Animation
    {
        /// <summary>
        /// In frames of step floats, each starting with its time: the index of the first frame after
        /// frame 0 whose time is greater than target, or of the last frame.
        /// </summary>
        internal static int binarySearch(float[] values, float target, int step)
        {
            int low = 1;
            int high = values.Length / step - 1;
            while (low < high)
            {
                int middle = (low + high) >> 1;
                if (values[middle * step] > target)
                {
                    high = middle;
                }
                else
                {
                    low = middle + 1;
                }
            }
            return low * step;
        }
    }
}
