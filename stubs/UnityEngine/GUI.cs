// Stand-ins for Unity's immediate-mode GUI: GUI.Label draws nothing; GUIStyle holds its values.
namespace UnityEngine
{
	public static class GUI
	{
		public static Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

		public static void Label(Rect position, string text, GUIStyle style)
		{
		}
	}

	public class GUIStyle
	{
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	public class GUIStyleState
	{
		public Color textColor = new Color(0f, 0f, 0f, 1f);
		public Texture2D background;
	}

	public enum TextAnchor
	{
		UpperLeft = 0,
	}
}
