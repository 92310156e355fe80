// Stand-in for UnityEngine: WrapMode (of legacy animation).
namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1
	}
}
