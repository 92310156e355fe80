// Stand-in for UnityEngine: Animation (legacy). Nothing is animated; a played state reports playing for its clip's
// length of simulated time. Clips are added with AddClip; "clip" is the default one.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;

		[SerializeField] List<AnimationClip> mClips = new List<AnimationClip>();
		Dictionary<string, AnimationState> mStates = new Dictionary<string, AnimationState>();

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				if (!mStates.TryGetValue(name, out state))
				{
					AnimationClip found = clip != null && clip.name == name ? clip : mClips.Find(c => c.name == name);
					if (found != null)
					{
						mStates[name] = state = new AnimationState(name, found);
					}
				}
				return state;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			mClips.Add(clip.name == newName ? clip : new AnimationClip(newName, clip.length));
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState state in mStates.Values)
				{
					if (state.playing)
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState state = this[name];
			return state != null && state.playing;
		}

		public bool Play()
		{
			return clip != null && Play(clip.name);
		}

		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null)
			{
				return false;
			}
			Stop();
			state.mStartTime = Time.time;
			state.mStarted = true;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState state in mStates.Values)
			{
				state.mStarted = false;
			}
		}

		public void Stop(string name)
		{
			AnimationState state = this[name];
			if (state != null)
			{
				state.mStarted = false;
			}
		}
	}
}
