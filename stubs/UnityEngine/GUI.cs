// Stand-in for the Unity engine: immediate-mode GUI, GUI elements, fonts and the frame recorder that notes what is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }

	public class GUIContent
	{
		public string text;
		public GUIContent(string text) { this.text = text; }
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	public class RectOffset
	{
		public int left, right, top, bottom;
	}

	// A text measure: each character fontSize*0.6 wide, each line fontSize*1.2 high (fontSize 0 means 12).
	public class GUIStyle
	{
		public string name = "";
		public Font font;
		public int fontSize;
		public TextAnchor alignment;
		public bool wordWrap;
		public GUIStyleState normal = new GUIStyleState();
		public RectOffset padding = new RectOffset();

		internal static Vector2 Measure(string text, int fontSize)
		{
			float fs = fontSize > 0 ? fontSize : 12;
			string[] lines = (text ?? "").Split('\n');
			return new Vector2(lines.Max(l => l.Length) * fs * 0.6f, lines.Length * fs * 1.2f);
		}

		public Vector2 CalcSize(GUIContent content)
		{
			Vector2 s = Measure(content.text, fontSize);
			return new Vector2(s.x + padding.left + padding.right, s.y + padding.top + padding.bottom);
		}

		// min: the longest word when the style wraps, else the whole text; max: the whole text on its lines.
		public void CalcMinMaxWidth(GUIContent content, out float minWidth, out float maxWidth)
		{
			maxWidth = CalcSize(content).x;
			string longest = (content.text ?? "").Split(' ', '\n').OrderByDescending(w => w.Length).First();
			minWidth = wordWrap ? Measure(longest, fontSize).x + padding.left + padding.right : maxWidth;
		}
	}

	public class GUISkin : Object
	{
		public Font font;
	}

	public class Font : Object
	{
		Material mat;
		public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
	}

	public static class GUI
	{
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static bool enabled = true;
		public static GUISkin skin;
		static string nextControlName;

		internal static void EngineReset() { BeginOnGUI(); nextControlName = null; }
		// Each OnGUI call starts with identity matrix, enabled controls and the default skin, as in Unity.
		internal static void BeginOnGUI() { matrix = Matrix4x4.identity; enabled = true; skin = null; }

		// Drawing happens once per frame: in the Repaint pass of OnGUI (or outside OnGUI).
		internal static bool Painting { get { Event e = Event.current; return e == null || e.type == EventType.Repaint; } }

		// The axis-aligned bounds of a GUI rect after GUI.matrix.
		internal static Rect Place(Rect r)
		{
			Vector4 r0 = matrix.GetRow(0), r1 = matrix.GetRow(1);
			float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
			for (int i = 0; i < 4; i++)
			{
				float cx = r.x + (i & 1) * r.width, cy = r.y + (i >> 1) * r.height;
				float x = r0.x * cx + r0.y * cy + r0.w, y = r1.x * cx + r1.y * cy + r1.w;
				x0 = Math.Min(x0, x); x1 = Math.Max(x1, x); y0 = Math.Min(y0, y); y1 = Math.Max(y1, y);
			}
			return new Rect(x0, y0, x1 - x0, y1 - y0);
		}

		// Whether a screen point (GUI coordinates) lies in the rect as GUI.matrix places it.
		internal static bool Contains(Rect r, float px, float py)
		{
			Vector4 r0 = matrix.GetRow(0), r1 = matrix.GetRow(1);
			float det = r0.x * r1.y - r0.y * r1.x;
			if (det == 0) return false;
			px -= r0.w; py -= r1.w;
			float lx = (r1.y * px - r0.y * py) / det, ly = (r0.x * py - r1.x * px) / det;
			return lx >= r.x && lx < r.x + r.width && ly >= r.y && ly < r.y + r.height;
		}

		internal static void Record(string kind, Rect r, string text, Texture tex, string style)
		{
			if (Painting) FrameRecorder.Items.Add(new FrameItem { Kind = kind, Rect = Place(r), Text = text, Texture = tex != null ? tex.name : null, Style = style });
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			if (!string.IsNullOrEmpty(text)) Record("text", position, text, null, style != null ? style.name : "");
		}

		public static void Box(Rect position, string text) { Record("box", position, text ?? "", null, null); }

		// True in the Repaint pass of a frame in which a touch ended inside the button.
		public static bool Button(Rect position, string text)
		{
			Record("button", position, text ?? "", null, null);
			if (!enabled || !Painting) return false;
			for (int i = 0; i < Input.touchCount; i++)
			{
				Touch t = Input.GetTouch(i);
				if (t.phase == TouchPhase.Ended && Contains(position, t.position.x, Screen.height - t.position.y)) return true;
			}
			return false;
		}

		public static void SetNextControlName(string name) { nextControlName = name; }
		// No text fields exist in this GUI, so no control ever holds keyboard focus.
		public static string GetNameOfFocusedControl() { return ""; }
	}

	public static class GUIUtility
	{
		static Matrix4x4 About(Vector2 pivot, Quaternion rot, Vector3 scale)
		{
			return Matrix4x4.TRS(new Vector3(pivot.x, pivot.y, 0), rot, scale) * Matrix4x4.TRS(new Vector3(-pivot.x, -pivot.y, 0), Quaternion.identity, new Vector3(1, 1, 1));
		}

		public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { GUI.matrix = About(pivotPoint, Quaternion.Euler(0, 0, angle), new Vector3(1, 1, 1)) * GUI.matrix; }
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint) { GUI.matrix = About(pivotPoint, Quaternion.identity, new Vector3(scale.x, scale.y, 1)) * GUI.matrix; }
	}

	// Legacy screen-space elements; screen rects in Unity coordinates (origin bottom left).
	public class GUIElement : Behaviour
	{
		internal virtual Rect ScreenRect() { return new Rect(); }
		public Rect GetScreenRect(Camera camera = null) { return ScreenRect(); }
		public bool HitTest(Vector3 screenPosition, Camera camera = null)
		{
			Rect r = ScreenRect();
			return screenPosition.x >= r.x && screenPosition.x < r.x + r.width && screenPosition.y >= r.y && screenPosition.y < r.y + r.height;
		}
	}

	// Text placed at transform.position (viewport units), the anchor saying which point of the text sits there; glyphs 16 px.
	public class GUIText : GUIElement
	{
		public string text = "";
		public TextAnchor anchor;
		public TextAlignment alignment;
		public Font font;
		Material mat;
		public Material material { get { return mat ?? (font != null ? font.material : (mat = new Material())); } set { mat = value; } }

		internal override Rect ScreenRect()
		{
			Vector2 s = GUIStyle.Measure(text, 16);
			Vector3 p = transform.position;
			int col = (int)anchor % 3, row = (int)anchor / 3;
			return new Rect(p.x * Screen.width - col * s.x / 2, p.y * Screen.height - s.y + row * s.y / 2, s.x, s.y);
		}
	}

	// A texture sized localScale x screen plus pixelInset, centred on transform.position (viewport units).
	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Rect pixelInset;

		internal override Rect ScreenRect()
		{
			Vector3 p = transform.position, s = transform.localScale;
			float w = Screen.width, h = Screen.height;
			return new Rect(p.x * w - s.x * w / 2 + pixelInset.x, p.y * h - s.y * h / 2 + pixelInset.y, s.x * w + pixelInset.width, s.y * h + pixelInset.height);
		}
	}

	public class FrameItem
	{
		public string Kind;     // text, box, button, texture, guitext, guitexture, mesh
		public Rect Rect;       // screen-dump coordinates (origin top left), after GUI.matrix
		public string Text;
		public string Texture;  // texture name
		public string Style;    // GUIStyle.name of a label; a renderer's colour and distance
	}

	// What the last frame drew, in draw order: the main camera's touchable renderers (nearest first), queued meshes,
	// scene GUIText/GUITexture (by z), then OnGUI output.
	// Sounds: "clip@volume" per AudioSource.Play (since Reset).
	public static class FrameRecorder
	{
		public static List<FrameItem> Items = new List<FrameItem>();
		public static List<string> Sounds = new List<string>();
		static List<FrameItem> meshes = new List<FrameItem>();
		static int sceneAt;

		internal static void EngineReset() { Items.Clear(); Sounds.Clear(); meshes.Clear(); sceneAt = 0; }

		internal static void QueueMesh(FrameItem item) { meshes.Add(item); }

		public static void BeginFrame()
		{
			Items.Clear();
			Items.AddRange(meshes);
			meshes.Clear();
			sceneAt = Items.Count;
			GUI.BeginOnGUI();
		}

		public static void RecordSceneElements()
		{
			var found = new List<KeyValuePair<float, FrameItem>>();
			foreach (GUIText t in EngineRuntime.AllComponents<GUIText>())
				if (t.enabled && !string.IsNullOrEmpty(t.text)) found.Add(Scene(t, "guitext", t.text, null));
			foreach (GUITexture t in EngineRuntime.AllComponents<GUITexture>())
				if (t.enabled && t.texture != null) found.Add(Scene(t, "guitexture", null, t.texture.name));
			Items.InsertRange(sceneAt, found.OrderBy(p => p.Key).Select(p => p.Value));
			Items.InsertRange(0, Renderers());
		}

		// Each renderer with a box collider (what a ray from a touch can hit) in the main camera's layers: the screen
		// rect of its box's corners, if all lie in front of the camera and the rect meets the screen.
		static IEnumerable<FrameItem> Renderers()
		{
			Camera cam = Camera.main;
			var found = new List<KeyValuePair<float, FrameItem>>();
			if (cam == null) return new FrameItem[0];
			foreach (Renderer r in EngineRuntime.AllComponents<Renderer>())
			{
				BoxCollider box = r.GetComponent<BoxCollider>();
				if (box == null || (cam.cullingMask & (1 << r.gameObject.layer)) == 0) continue;
				box.Box(out Obb b);
				float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
				bool behind = false;
				for (int i = 0; i < 8; i++)
				{
					Vector3 p = cam.WorldToScreenPoint(b.c + b.a0 * ((i & 1) == 0 ? -b.h.x : b.h.x) + b.a1 * ((i & 2) == 0 ? -b.h.y : b.h.y) + b.a2 * ((i & 4) == 0 ? -b.h.z : b.h.z));
					behind |= p.z < cam.nearClipPlane;
					x0 = Math.Min(x0, p.x); x1 = Math.Max(x1, p.x); y0 = Math.Min(y0, p.y); y1 = Math.Max(y1, p.y);
				}
				x0 = Math.Max(x0, 0); y0 = Math.Max(y0, 0); x1 = Math.Min(x1, Screen.width); y1 = Math.Min(y1, Screen.height);
				if (behind || x0 >= x1 || y0 >= y1) continue;
				float dist = (b.c - cam.transform.position).magnitude;
				Color c = r.sharedMaterials[0].color;
				found.Add(new KeyValuePair<float, FrameItem>(dist, new FrameItem { Kind = "renderer", Texture = r.gameObject.name,
					Rect = new Rect(x0, Screen.height - y1, x1 - x0, y1 - y0),
					Style = string.Format(CultureInfo.InvariantCulture, "colour {0:0.00},{1:0.00},{2:0.00} dist {3:0.0}", c.r, c.g, c.b, dist) }));
			}
			return found.OrderBy(p => p.Key).Select(p => p.Value);
		}

		static KeyValuePair<float, FrameItem> Scene(GUIElement e, string kind, string text, string tex)
		{
			Rect r = e.ScreenRect();
			r.y = Screen.height - r.y - r.height;
			return new KeyValuePair<float, FrameItem>(e.transform.position.z, new FrameItem { Kind = kind, Rect = r, Text = text, Texture = tex });
		}

		public static string Dump()
		{
			var sb = new System.Text.StringBuilder();
			foreach (FrameItem i in Items)
			{
				var parts = new List<string> { i.Kind };
				if (i.Texture != null) parts.Add(i.Texture);
				if (i.Text != null) parts.Add("\"" + i.Text.Replace("\n", "\\n") + "\"");
				if (i.Kind != "mesh") parts.Add(string.Format(CultureInfo.InvariantCulture, "[{0:0},{1:0} {2:0}x{3:0}]", i.Rect.x, i.Rect.y, i.Rect.width, i.Rect.height));
				if (!string.IsNullOrEmpty(i.Style)) parts.Add(i.Style);
				sb.Append(string.Join("  ", parts)).Append('\n');
			}
			return sb.ToString();
		}
	}
}
