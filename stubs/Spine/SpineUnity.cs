// Stand-in for the Spine runtime's Unity part (spine-unity), which can't be used here: there are no
// skeleton files to play, so setting an animation only hands back its track entry.
namespace Spine
{
    public class TrackEntry
    {
        public string Animation;
        public bool Loop;
    }

    public class AnimationState
    {
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            if (animationName == null)
            {
                throw new System.ArgumentNullException("animationName");
            }
            TrackEntry entry = new TrackEntry();
            entry.Animation = animationName;
            entry.Loop = loop;
            return entry;
        }
    }
}

namespace Spine.Unity
{
    /// <summary>A skeleton drawn in the UI; here it only has its AnimationState.</summary>
    public class SkeletonGraphic : UnityEngine.MonoBehaviour
    {
        private AnimationState state = new AnimationState();

        public AnimationState AnimationState
        {
            get { return state; }
        }
    }

    /// <summary>Marks a string field as naming an animation of a skeleton.</summary>
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class SpineAnimation : System.Attribute
    {
    }
}
