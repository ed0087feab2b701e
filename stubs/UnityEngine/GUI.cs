// Stand-in for the engine's immediate-mode GUI: nothing is drawn; each call records what it
// would draw (Engine.Drawn) for the start to show, and a Button returns true once when the start
// has clicked its text.
namespace UnityEngine
{
	public class GUISkin : Object { }

	public class GUIStyleState
	{
		public Texture2D background;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();

		/// <summary>A style named by a string, as the skins' custom styles are.</summary>
		public static implicit operator GUIStyle(string styleName) { return new GUIStyle(); }
	}

	public static class GUI
	{
		public static GUISkin skin;

		public static void Label(Rect position, string text) { Engine.Drawn.Add("label: " + text); }
		public static void Label(Rect position, string text, GUIStyle style) { Label(position, text); }

		public static bool Button(Rect position, string text)
		{
			Engine.Drawn.Add("button: " + text);
			if (text != Engine.click)
				return false;
			Engine.click = null;
			return true;
		}

		/// <summary>Nothing is typed here, so the text comes back as it was.</summary>
		public static string TextArea(Rect position, string text)
		{
			Engine.Drawn.Add("text area: " + text);
			return text;
		}
		public static string TextArea(Rect position, string text, GUIStyle style) { return TextArea(position, text); }

		public static void DrawTexture(Rect position, Texture image) { Engine.Drawn.Add("texture: " + (image != null ? image.name : "none")); }
	}

	/// <summary>Areas only place what is drawn in them, which nothing here shows.</summary>
	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
	}
}
