// Stand-in for UnityEngine: the SocialPlatforms namespace, which a script imports without using anything from it.
namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser { }
}
