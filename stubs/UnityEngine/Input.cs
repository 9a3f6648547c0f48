// Stand-in for the Unity engine: Input (touches and keys fed by the host, one queued input frame per engine frame),
// Touch, KeyCode, Event, TouchScreenKeyboard.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Menu = 319 }

	public static class Input
	{
		class InputFrame { public readonly List<Touch> touches = new List<Touch>(); public readonly List<KeyCode> down = new List<KeyCode>(), up = new List<KeyCode>(); }

		static readonly List<InputFrame> s_queue = new List<InputFrame>();
		static InputFrame s_current = new InputFrame();
		static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
		static Vector2 s_lastTouch;

		internal static bool Pending { get { return s_queue.Count > 0; } }
		internal static void ResetInput() { TouchScreenKeyboard.ResetKeyboard(); s_queue.Clear(); s_current = new InputFrame(); s_held.Clear(); s_lastTouch = new Vector2(0, 0); }
		internal static void NextFrame()
		{
			if (s_queue.Count > 0) { s_current = s_queue[0]; s_queue.RemoveAt(0); }
			else s_current = new InputFrame();
			foreach (KeyCode k in s_current.down) s_held.Add(k);
			foreach (KeyCode k in s_current.up) s_held.Remove(k);
			if (s_current.touches.Count > 0) s_lastTouch = s_current.touches[0].position;
		}

		// Input frames are appended after what is already queued.
		static InputFrame Queue(int offset)
		{
			while (s_queue.Count <= offset) s_queue.Add(new InputFrame());
			return s_queue[offset];
		}
		static void AddTouch(int frame, Vector2 pos, TouchPhase phase)
		{
			Queue(frame).touches.Add(new Touch { position = pos, phase = phase });
		}
		internal static void QueueTap(Vector2 p)
		{
			int f = s_queue.Count;
			AddTouch(f, p, TouchPhase.Began);
			AddTouch(f + 1, p, TouchPhase.Ended);
		}
		internal static void QueueDrag(Vector2 from, Vector2 to, int frames)
		{
			int f = s_queue.Count;
			if (frames < 1) frames = 1;
			AddTouch(f, from, TouchPhase.Began);
			for (int i = 1; i <= frames; i++)
			{
				Vector2 p = from + (to - from) * ((float)i / frames);
				AddTouch(f + i, p, TouchPhase.Moved);
			}
			AddTouch(f + frames + 1, to, TouchPhase.Ended);
		}
		// Two fingers on a horizontal line through c, d1 apart at first and d2 at the end (a pinch: d2 < d1 closes).
		internal static void QueuePinch(Vector2 c, float d1, float d2, int frames)
		{
			int f = s_queue.Count;
			for (int s = -1; s <= 1; s += 2)
			{
				Vector2 half = new Vector2(s * d1 / 2, 0), end = new Vector2(s * d2 / 2, 0);
				AddTouch(f, c + half, TouchPhase.Began);
				for (int i = 1; i <= frames; i++)
				{
					Vector2 p = c + half + (end - half) * ((float)i / frames);
					AddTouch(f + i, p, TouchPhase.Moved);
				}
				AddTouch(f + frames + 1, c + end, TouchPhase.Ended);
			}
		}
		internal static void QueueKey(KeyCode key)
		{
			int f = s_queue.Count;
			Queue(f).down.Add(key);
			Queue(f + 1).up.Add(key);
		}

		public static int touchCount { get { return s_current.touches.Count; } }
		public static Touch GetTouch(int index) { return s_current.touches[index]; }

		public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_current.down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_current.up.Contains(key); }
		public static bool GetKey(string name) { return Named(name, out KeyCode k) && GetKey(k); }
		public static bool GetKeyDown(string name) { return Named(name, out KeyCode k) && GetKeyDown(k); }
		public static bool GetKeyUp(string name) { return Named(name, out KeyCode k) && GetKeyUp(k); }
		/// <summary>
		/// Only these nine lowercase names are known here, and any other name reads as not pressed,
		/// unlike Unity, which knows many more key names and throws for an unknown one.
		/// </summary>
		static bool Named(string name, out KeyCode key)
		{
			switch (name)
			{
				case "escape": key = KeyCode.Escape; return true;
				case "menu": key = KeyCode.Menu; return true;
				case "space": key = KeyCode.Space; return true;
				case "return": key = KeyCode.Return; return true;
				case "backspace": key = KeyCode.Backspace; return true;
				case "up": key = KeyCode.UpArrow; return true;
				case "down": key = KeyCode.DownArrow; return true;
				case "left": key = KeyCode.LeftArrow; return true;
				case "right": key = KeyCode.RightArrow; return true;
				default: key = KeyCode.None; return false;
			}
		}

		// The mouse is simulated from the first touch, as Unity does on touch devices (button 0 only).
		public static Vector3 mousePosition { get { return new Vector3(s_lastTouch.x, s_lastTouch.y, 0); } }
		public static bool GetMouseButton(int button) { return button == 0 && touchCount > 0 && GetTouch(0).phase != TouchPhase.Ended; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && touchCount > 0 && GetTouch(0).phase == TouchPhase.Began; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && touchCount > 0 && GetTouch(0).phase == TouchPhase.Ended; }
		/// <summary>
		/// Always zero here, unlike Unity, which reports the device accelerometer; GetAxis below
		/// likewise always gives 0 and never throws for an axis that is not set up.
		/// </summary>
		public static Vector3 acceleration { get { return new Vector3(0, 0, 0); } }
		public static float GetAxis(string axisName) { return 0f; }
	}

	public enum EventType { MouseDown = 0, MouseUp = 1, MouseDrag = 3, KeyDown = 4, KeyUp = 5, Repaint = 7, Layout = 8, Used = 12, repaint = 7, layout = 8 }

	public class Event
	{
		/// <summary>
		/// A single shared event whose type stays Repaint unless code sets it, unlike Unity, where
		/// current changes with each GUI event.
		/// </summary>
		public static Event current { get; } = new Event();
		public EventType type { get; set; } = EventType.Repaint;
	}

	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

	// A keyboard answered by the host (EngineRuntime.KeyboardText): it then holds the text, done and inactive.
	public class TouchScreenKeyboard
	{
		static TouchScreenKeyboard s_open;
		static string s_pendingText;
		public static bool hideInput { get; set; }
		public string text { get; set; }
		public bool active { get; set; }
		public bool done { get; private set; }
		/// <summary>
		/// Always false here, since the host can only answer with text, unlike Unity, where the
		/// user can cancel the keyboard.
		/// </summary>
		public bool wasCanceled { get { return false; } }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true,
			bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "")
		{
			s_open = new TouchScreenKeyboard { text = text ?? "", active = true };
			if (s_pendingText != null) { Answer(s_pendingText); s_pendingText = null; }
			return s_open;
		}

		internal static void Answer(string text)
		{
			if (s_open == null || !s_open.active || s_open.done) { s_pendingText = text; return; }
			s_open.text = text;
			s_open.done = true;
			s_open.active = false;
		}
		internal static void ResetKeyboard() { s_open = null; s_pendingText = null; hideInput = false; }
	}
}
