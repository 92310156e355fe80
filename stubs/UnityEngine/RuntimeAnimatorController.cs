// Stand-in for UnityEngine: RuntimeAnimatorController; only the name of its entry state is kept.
namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
		public string entryState = "";
	}
}
