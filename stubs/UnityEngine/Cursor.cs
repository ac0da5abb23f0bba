// Stand-in for the Unity engine (UnityEngine): the mouse cursor's settings, held and never drawn.
namespace UnityEngine
{
	public enum CursorMode { Auto }

	public static class Cursor
	{
		public static bool visible = true;

		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
		{
		}
	}
}
