// Engine stand-in: immediate-mode GUI (GUI, GUILayout, GUIContent), QualitySettings and iPhoneGeneration, as the menu and debug scripts call them.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class GUIContent
	{
		public string text;
		public string tooltip;
		public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
	}

	public sealed class GUILayoutOption
	{
		internal readonly string name;
		internal readonly object value;
		internal GUILayoutOption(string name, object value) { this.name = name; this.value = value; }
	}

	/// <summary>Nothing is drawn: captions drawn are listed in <see cref="drawn"/>, and a button reports a click once
	/// its caption has been put in <see cref="clicks"/>.</summary>
	public static partial class GUI
	{
		public delegate void WindowFunction(int id);
		public static Color backgroundColor { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		/// <summary>Captions of the labels and buttons drawn, in drawing order.</summary>
		public static readonly List<string> drawn = new List<string>();
		/// <summary>Captions of the buttons to be clicked the next time they are drawn.</summary>
		public static readonly List<string> clicks = new List<string>();

		public static bool Button(Rect position, string text) { return Press(text); }
		public static void DragWindow(Rect position) { }

		internal static bool Press(string text)
		{
			drawn.Add(text);
			return clicks.Remove(text);
		}
	}

	public static partial class GUILayout
	{
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text)
		{
			func(id);
			return screenRect;
		}
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Press(text); }
		public static bool Button(GUIContent content, params GUILayoutOption[] options) { return GUI.Press(content.text); }
		public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options) { return GUI.Press(content.text) ? !value : value; }
		public static void Label(string text, params GUILayoutOption[] options) { GUI.drawn.Add(text); }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption("Width", width); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption("Height", height); }
		public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption("MaxWidth", maxWidth); }
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption("ExpandWidth", expand); }
	}

	/// <summary>Quality levels under the engine's default names; the current level and anti-aliasing are held.</summary>
	public static partial class QualitySettings
	{
		static readonly string[] levelNames = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static int level = levelNames.Length - 1;
		public static string[] names { get { return (string[])levelNames.Clone(); } }
		public static int antiAliasing { get; set; } = 2;
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			level = Mathf.Clamp(index, 0, levelNames.Length - 1);
		}
	}

	public enum iPhoneGeneration
	{
		Unknown, iPhone, iPhone3G, iPhone3GS, iPodTouch1Gen, iPodTouch2Gen, iPodTouch3Gen, iPad1Gen, iPhone4, iPodTouch4Gen,
		iPad2Gen, iPhone4S, iPad3Gen, iPhone5, iPodTouch5Gen, iPadMini1Gen, iPad4Gen, iPhone5C, iPhone5S, iPhoneUnknown, iPadUnknown, iPodTouchUnknown
	}
}
