// Stand-in for UnityEngine: Camera (only the type, which LbLibrarySettings keeps a reference of).
namespace UnityEngine
{
	public partial class Camera : Behaviour { }
}
