// Stand-in for UnityEngine: AnimationBlendMode.
namespace UnityEngine
{
	public enum AnimationBlendMode
	{
		Blend = 0,
		Additive = 1
	}
}
