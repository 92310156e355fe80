// Stand-in for UnityEngine: GUI (immediate-mode debug drawing). Nothing is drawn.
namespace UnityEngine
{
	public static class GUI
	{
		public static void Box(Rect position, string text)
		{
		}
	}
}
