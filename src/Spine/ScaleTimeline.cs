/*
 * Applies keyed scale values to one bone. Each key is stored as a multiplier of the bone's setup
 * scale and blended into the current scale by alpha.
 */
namespace Spine {
	public class ScaleTimeline : TranslateTimeline {
		public ScaleTimeline (int frameCount) : base(frameCount) {
		}

		public override void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha) {
			float[] frames = this.frames;
			// Before the first key the bone is left untouched.
			if (time < frames[0]) return; // Time is before first frame.

			Bone bone = skeleton.bones.Items[boneIndex];

			if (time >= frames[frames.Length - ENTRIES]) { // Time is after last frame.
				// Example: setup scale 2, last key 1.5, current 2, alpha 0.5 gives a target of 3,
				// so the result is 2 + (3 - 2) * 0.5 = 2.5.
				bone.scaleX += (bone.data.scaleX * frames[frames.Length + PREV_X] - bone.scaleX) * alpha;
				bone.scaleY += (bone.data.scaleY * frames[frames.Length + PREV_Y] - bone.scaleY) * alpha;
				return;
			}

			// Interpolate between the last frame and the current frame.
			int frame = Animation.binarySearch(frames, time, ENTRIES);
			float prevX = frames[frame + PREV_X];
			float prevY = frames[frame + PREV_Y];
			float frameTime = frames[frame];
			// Passes the fraction of the way from the previous key to this one through that
			// segment's curve.
			float percent = GetCurvePercent(frame / ENTRIES - 1, 1 - (time - frameTime) / (frames[frame + PREV_TIME] - frameTime));

			bone.scaleX += (bone.data.scaleX * (prevX + (frames[frame + X] - prevX) * percent) - bone.scaleX) * alpha;
			bone.scaleY += (bone.data.scaleY * (prevY + (frames[frame + Y] - prevY) * percent) - bone.scaleY) * alpha;
		}
	} /* class ScaleTimeline */
} /* namespace Spine */
