// Stand-in for the Spine runtime (spine-csharp), which can't be used here: the skeleton, its bones
// and the list type that src/Spine/ScaleTimeline.cs poses. Plain data; nothing is drawn.
namespace Spine
{
    /// <summary>A list whose backing array is open, as Spine's timelines index it directly.</summary>
    public class ExposedList<T>
    {
        public T[] Items = new T[0];
        public int Count;

        public void Add(T item)
        {
            if (Count == Items.Length)
            {
                System.Array.Resize(ref Items, Count * 2 + 4);
            }
            Items[Count++] = item;
        }
    }

    /// <summary>A bone's setup pose.</summary>
    public class BoneData
    {
        public float scaleX = 1;
        public float scaleY = 1;
    }

    /// <summary>A bone's current pose; it starts at its setup pose.</summary>
    public class Bone
    {
        public BoneData data;
        public float scaleX;
        public float scaleY;

        public Bone(BoneData data)
        {
            this.data = data;
            scaleX = data.scaleX;
            scaleY = data.scaleY;
        }
    }

    public class Skeleton
    {
        public ExposedList<Bone> bones = new ExposedList<Bone>();
    }

    /// <summary>An event an animation fires; timelines that pose bones fire none.</summary>
    public class Event
    {
    }
}
