using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

// The helpers the host-driven tests share: host commands, what the last frame drew, taps on it, screen coordinates.
static class HostDriver
{
	/// <summary>
	/// One writer shared by every test; the replies of all host commands pile up in it and nothing
	/// here clears it.
	/// </summary>
	internal static readonly StringWriter output = new StringWriter();

	internal static void Run(params string[] commands) { foreach (string c in commands) JengaHost.Execute(c, output); }

	/// <summary>
	/// Invariant culture keeps the decimal point a dot, so a tap at 12.5 is sent as "tap 12.5 40"
	/// even under a locale that writes "12,5".
	/// </summary>
	internal static string F(string format, params object[] args) { return string.Format(CultureInfo.InvariantCulture, format, args); }

	internal static bool Drawn(string textOrTexture) { return FrameRecorder.Items.Any(i => i.Texture == textOrTexture || i.Text == textOrTexture); }

	internal static void Tap(float x, float y) { Run(F("tap {0} {1}", x, y)); }

	internal static void Tap(Vector2 p) { Tap(p.x, p.y); }

	// Taps the middle of the nth thing the last frame drew with that texture or text.
	internal static void TapOn(string textOrTexture, int nth = 0)
	{
		// Matches come in the order the last frame drew them; ElementAt throws if fewer than nth +
		// 1 items match.
		Rect r = FrameRecorder.Items.Where(i => i.Texture == textOrTexture || i.Text == textOrTexture).ElementAt(nth).Rect;
		Tap(r.x + r.width / 2, r.y + r.height / 2);
	}

	// A world point in the coordinates of the screen dumps (y down).
	internal static Vector2 OnScreen(Vector3 world) { Vector3 p = Camera.main.WorldToScreenPoint(world); return new Vector2(p.x, Screen.height - p.y); }

	internal static bool Until(GamePhases phase)
	{
		// Gives up after 600 engine steps, so a phase that never comes makes the caller's assert
		// fail instead of hanging the test.
		for (int i = 0; i < 600 && GameFlow.gamePhase != phase; i++) EngineRuntime.Step();
		return GameFlow.gamePhase == phase;
	}
}
