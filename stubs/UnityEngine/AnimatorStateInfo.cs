// Stand-in for UnityEngine: AnimatorStateInfo.
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		public AnimatorStateInfo(int nameHash, bool loop)
		{
			this.nameHash = nameHash;
			this.loop = loop;
		}

		public int nameHash { get; private set; }
		public bool loop { get; private set; }
	}
}
