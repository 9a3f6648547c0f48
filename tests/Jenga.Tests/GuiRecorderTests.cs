using System;
using System.IO;
using UnityEngine;
using Xunit;

// The GUI rules the screen dumps and menu taps rest on: rects recorded through GUI.matrix, one click per tap
// ending inside a (transformed) button, GUITexture hit tests and scene-element records.
[Collection("engine")]
public class GuiRecorderTests
{
	public class Painter : MonoBehaviour
	{
		public Action draw;
		void OnGUI() { Matrix4x4 m = GUI.matrix; draw(); GUI.matrix = m; }
	}

	static void Fresh() { EngineRuntime.Reset(Path.Combine(Path.GetTempPath(), "gui-" + Guid.NewGuid().ToString("N"))); }

	static void Paint(Action draw) { new GameObject("painter").AddComponent<Painter>().draw = draw; }

	[Fact]
	public void RectsAreRecordedThroughTheGuiMatrix()
	{
		Fresh();
		Paint(() =>
		{
			GUIUtility.ScaleAroundPivot(new Vector2(2, 2), new Vector2(100, 100));
			Graphics.DrawTexture(new Rect(90, 90, 20, 20), new Texture2D(8, 8) { name = "scaled" });
			GUI.matrix = Matrix4x4.identity;
			GUIUtility.RotateAroundPivot(90, new Vector2(20, 10));
			GUI.Label(new Rect(0, 0, 40, 20), "turned", new GUIStyle { name = "white" });
		});
		EngineRuntime.Step();
		Assert.Equal("texture  scaled  [80,80 40x40]\ntext  \"turned\"  [10,-10 20x40]  white\n", FrameRecorder.Dump());
	}

	[Fact]
	public void ButtonClicksOnceForATapEndingInsideItsTransformedRect()
	{
		Fresh();
		int clicks = 0;
		Paint(() =>
		{
			GUIUtility.ScaleAroundPivot(new Vector2(2, 2), new Vector2(10, 200));
			if (GUI.Button(new Rect(10, 200, 100, 40), "OK")) clicks++;
		});
		EngineRuntime.Tap(150, 260);   // inside only once scaled
		EngineRuntime.Frames(3);
		Assert.Equal(1, clicks);
		EngineRuntime.Tap(150, 300);   // below the scaled button
		EngineRuntime.Frames(3);
		Assert.Equal(1, clicks);
	}

	[Fact]
	public void GuiTextureHitTestUsesViewportPositionPlusPixelInset()
	{
		Fresh();
		var go = new GameObject("button");
		go.transform.position = new Vector3(0.5f, 0.5f, 0);
		go.transform.localScale = new Vector3(0, 0, 1);
		var tex = go.AddComponent<GUITexture>();
		tex.texture = new Texture2D(100, 40) { name = "pause" };
		tex.pixelInset = new Rect(-50, -20, 100, 40);
		Assert.True(tex.HitTest(new Vector3(200, 250, 0), null));
		Assert.False(tex.HitTest(new Vector3(200, 270, 0), null));
		EngineRuntime.Step();
		Assert.Equal("guitexture  pause  [110,220 100x40]\n", FrameRecorder.Dump());
	}
}
