// Stand-in for UnityEngine: AnimationState, one clip of an Animation.
namespace UnityEngine
{
	public class AnimationState
	{
		public AnimationBlendMode blendMode;
		public readonly string name;
		public readonly AnimationClip clip;
		internal bool mStarted;
		internal float mStartTime;

		internal AnimationState(string name, AnimationClip clip)
		{
			this.name = name;
			this.clip = clip;
		}

		public float length
		{
			get { return clip.length; }
		}

		internal bool playing
		{
			get { return mStarted && Time.time - mStartTime < length; }
		}
	}
}
