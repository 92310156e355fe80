// Stand-in for UnityEngine: AudioSource. Nothing is heard; a played source reports playing for its clip's length
// (divided by the pitch) of simulated time, or until stopped when it loops.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public float pitch = 1f;
		public bool playOnAwake = true;

		bool mStarted;
		float mStartTime;

		public bool isPlaying
		{
			get { return mStarted && clip != null && (loop || (Time.time - mStartTime) * pitch < clip.length); }
		}

		public void Play()
		{
			mStarted = clip != null;
			mStartTime = Time.time;
		}

		public void Stop()
		{
			mStarted = false;
		}
	}
}
