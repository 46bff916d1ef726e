// Plain stand-in for the Unity engine (no renderer): immediate-mode GUI (GUI, GUIStyle, GUISkin), GL
// and Graphics, GUIText/GUITexture/GUILayer. Nothing is drawn: the text of GUI calls is recorded in
// EngineHost.GuiCalls; a button is pressed when the finger is lifted inside it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft = 0, MiddleRight = 5, LowerLeft = 6 }

	public sealed class GUIStyleState
	{
		public Color textColor { get; set; } = Color.black;
	}

	public sealed class GUIStyle
	{
		public int fontSize { get; set; }
		public TextAnchor alignment { get; set; }
		public float fixedWidth { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
	}

	public sealed class GUISkin : Object
	{
		public GUIStyle label { get; set; } = new GUIStyle();
		public GUIStyle textField { get; set; } = new GUIStyle();
		public GUIStyle button { get; set; } = new GUIStyle();
		public GUIStyle verticalScrollbar { get; set; } = new GUIStyle { fixedWidth = 15f };
		public GUIStyle verticalScrollbarThumb { get; set; } = new GUIStyle();
	}

	public static class GUI
	{
		static GUISkin s_Skin;
		static readonly Stack<Vector2> s_Groups = new Stack<Vector2>();

		internal static void BeginFrame() { s_Groups.Clear(); }
		/// <summary>"Kind: text @ (x,y,w,h)" in screen GUI coordinates (origin top-left).</summary>
		static void Record(string kind, string text, Rect r)
		{
			if (text == null) return;
			Vector2 o = Offset;
			EngineHost.GuiCalls.Add(kind + ": " + text + " @ (" + (r.x + o.x) + "," + (r.y + o.y) + "," + r.width + "," + r.height + ")");
		}
		static Vector2 Offset { get { return s_Groups.Count > 0 ? s_Groups.Peek() : Vector2.zero; } }

		public static GUISkin skin { get { if (s_Skin == null) s_Skin = new GUISkin(); return s_Skin; } }

		public static void Label(Rect position, string text) { Record("Label", text, position); }
		public static void Label(Rect position, string text, GUIStyle style) { Record("Label", text, position); }
		public static void Box(Rect position, string text) { Record("Box", text, position); }
		/// <summary>Pressed (true) in the frame the finger (mouse button 0) is lifted inside the button.</summary>
		public static bool Button(Rect position, string text) { Record("Button", text, position); return Released(position); }
		public static bool RepeatButton(Rect position, string text) { Record("Button", text, position); return Released(position); }
		static bool Released(Rect r)
		{
			if (!Input.GetMouseButtonUp(0)) return false;
			Vector2 o = Offset;
			Vector3 m = Input.mousePosition;
			return new Rect(r.x + o.x, r.y + o.y, r.width, r.height).Contains(new Vector2(m.x, Screen.height - m.y));
		}
		/// <summary>Nobody types: the text comes back unchanged.</summary>
		public static string TextField(Rect position, string text) { Record("TextField", text, position); return text; }
		public static string TextArea(Rect position, string text) { Record("TextArea", text, position); return text; }
		public static string TextArea(Rect position, string text, int maxLength, GUIStyle style) { Record("TextArea", text, position); return text; }

		public static void BeginGroup(Rect position) { s_Groups.Push(Offset + position.position); }
		public static void EndGroup() { if (s_Groups.Count > 0) s_Groups.Pop(); }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			s_Groups.Push(Offset + position.position - scrollPosition);
			return scrollPosition;
		}
		public static void EndScrollView() { EndGroup(); }
	}

	/// <summary>Immediate-mode drawing: nothing is drawn.</summary>
	public static class GL
	{
		public const int QUADS = 7;
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Vertex3(float x, float y, float z) { }
		public static void TexCoord(Vector3 v) { }
		public static void Color(Color c) { }
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadIdentity() { }
	}

	public static class Graphics
	{
		/// <summary>Nothing is drawn.</summary>
		public static void DrawMeshNow(Mesh mesh, Vector3 position, Quaternion rotation) { }
	}

	// ---------------------------------------------------------------- legacy GUI elements
	public class GUIElement : Behaviour
	{
		/// <summary>Whether the screen point (Unity coordinates, y up) is inside the element's rectangle, made
		/// from its transform position (viewport point of its centre) and scale (fraction of the screen).</summary>
		public bool HitTest(Vector3 screenPosition)
		{
			if (!enabled || !gameObject.activeInHierarchy) return false;
			Vector3 p = transform.position, s = transform.localScale;
			float w = s.x * Screen.width, h = s.y * Screen.height;
			Rect r = new Rect(p.x * Screen.width - w * 0.5f, p.y * Screen.height - h * 0.5f, w, h);
			return r.Contains(screenPosition);
		}
	}

	public sealed class GUITexture : GUIElement
	{
		public Texture texture { get; set; }
	}

	public sealed class GUIText : GUIElement
	{
		Material m_Material;
		public string text { get; set; } = "";
		public Material material { get { if (m_Material == null) m_Material = new Material(Shader.Find("GUI/Text Shader")); return m_Material; } }
		internal override void OnCloned() { m_Material = null; }
	}

	public sealed class GUILayer : Behaviour { }
}
