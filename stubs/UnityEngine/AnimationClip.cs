// Stand-in for UnityEngine: AnimationClip, a blank placeholder clip with a name and a length in seconds.
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public AnimationClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}

		public float length { get; private set; }
	}
}
