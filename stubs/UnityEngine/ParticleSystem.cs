// Stand-in for UnityEngine: ParticleSystem. No particles are simulated; a played system reports playing (and
// alive) for its duration of simulated time, or until stopped when it loops.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float duration = 1f;
		public bool loop;

		bool mStarted;
		float mStartTime;

		public bool isPlaying
		{
			get { return mStarted && (loop || Time.time - mStartTime < duration); }
		}

		// Playback position in seconds.
		public float time
		{
			get { return mStarted ? Time.time - mStartTime : 0f; }
			set { mStartTime = Time.time - value; }
		}

		public void Play()
		{
			if (!isPlaying)
			{
				mStartTime = Time.time;
			}
			mStarted = true;
		}

		public void Stop()
		{
			Stop(true);
		}

		public void Stop(bool withChildren)
		{
			mStarted = false;
			if (withChildren)
			{
				foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>())
				{
					child.mStarted = false;
				}
			}
		}

		public void Clear()
		{
			Clear(true);
		}

		// There are no particles to remove.
		public void Clear(bool withChildren)
		{
		}

		public bool IsAlive()
		{
			return isPlaying;
		}
	}
}
