using System;
using System.IO;
using UnityEngine;
using Xunit;

// TowerSetUp on the game scene's "GameControlObj": the tower Intro builds, and the layer rules Replace rests on.
[Collection("engine")]
public class TowerSetUpTests
{
	// The parts of GameScene that GameFlow.Start's sStart and Intro use, set up as the scene would (fields before Awake).
	static TowerSetUp Scene(out Intro intro)
	{
		EngineRuntime.Reset(Path.Combine(Path.GetTempPath(), "g5-" + Guid.NewGuid().ToString("N")));
		GameObject app = new GameObject("ApplicationController");
		TaskManagerScript taskMgr = app.AddComponent<TaskManagerScript>();
		taskMgr.enabled = false;	// its Start would run the menus
		taskMgr.gameOptions = new GameOptions { m_gameMode = GameMode.CLASSIC };
		new GameObject("OSDCamera").AddComponent<OSDElements>();
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<MasterCamera>();
		GameObject ground = new GameObject("GroundPlane");
		ground.transform.position = new Vector3(0, -0.5f, 0);
		ground.AddComponent<BoxCollider>().size = new Vector3(100, 1, 100);

		GameObject touch = EngineRuntime.CreatePrefab("TouchCollider");
		touch.layer = 8;
		touch.AddComponent<BoxCollider>();
		touch.AddComponent<TouchColliderScript>();
		GameObject saTop = EngineRuntime.CreatePrefab("SATop");
		saTop.AddComponent<BoxCollider>().isTrigger = true;

		GameObject ctrl = new GameObject("GameControlObj");
		ctrl.active = false;
		TowerSetUp tower = ctrl.AddComponent<TowerSetUp>();
		ctrl.AddComponent<TowerStateCache>();
		ctrl.AddComponent<Approx>().SATop = saTop;
		ctrl.AddComponent<BrickSelect>().TouchCollider = touch;
		intro = ctrl.AddComponent<Intro>();
		ctrl.active = true;
		EngineRuntime.Step();
		tower.sStart();
		intro.Sstart(false);
		return tower;
	}

	[Fact]
	public void IntroBuilds18LayersOf3TurnedEachLayerThatStandStill()
	{
		Intro intro;
		TowerSetUp t = Scene(out intro);
		Assert.Equal(54, t.BrickGetCount());
		Assert.Equal(18, t.height);
		Assert.Same(t.layers[18], t.currentLayer);
		Assert.Equal(0, t.currentLayer.brickCount);
		var start = new Vector3[54];
		for (int r = 0; r < 18; r++)
		{
			LayerData layer = t.layers[r];
			Assert.Equal(3, layer.brickCount);
			Vector3 along = layer.bricks[0].obj.transform.right;
			if (r > 0)
				Assert.Equal(90f, Vector3.Angle(along, t.layers[r - 1].bricks[0].obj.transform.right), 2);
			for (int k = 0; k < 3; k++)
			{
				BrickData b = layer.bricks[k];
				Assert.Equal(r, b.row);
				Assert.Equal(t.brickHeight * (r + 0.5f), b.obj.transform.position.y, 4);
				Assert.Equal(0f, Vector3.Angle(along, b.obj.transform.right), 2);
				Assert.NotNull(b.obj.GetComponent<MeshRenderer>());
				Assert.Equal(new Vector3(t.brickLength, t.brickHeight, t.brickSize), b.obj.GetComponent<BoxCollider>().size);
				start[b.id] = b.obj.transform.position;
			}
			Assert.Equal(2 * t.brickSize, (layer.bricks[2].obj.transform.position - layer.bricks[0].obj.transform.position).magnitude, 4);
			Assert.Equal(0, layer.bricks[1].edge);
		}

		for (int i = 0; i < 300; i++)
		{
			EngineRuntime.Step();
			t.sUpdate();
		}
		float moved = 0;
		for (int i = 0; i < 54; i++)
			moved = Mathf.Max(moved, (t.newBricks[i].obj.transform.position - start[i]).magnitude);
		Assert.True(moved < 0.001f, "a brick moved " + moved);
		Assert.True(t.isUnstable < 0.4f);

		// a brick on the move makes the tower unstable (GameFlow waits for isUnstable < 0.4 before the next turn)
		t.layers[9].bricks[0].obj.rigidbody.velocity = t.layers[9].bricks[0].obj.transform.right * 2;
		EngineRuntime.Step();
		t.sUpdate();
		Assert.True(t.isUnstable > 1f, "isUnstable " + t.isUnstable);
		Assert.Empty(EngineRuntime.Errors);
	}

	[Fact]
	public void ThreeBricksPlacedOnTopFillTheLayerAndRaiseTheHeight()
	{
		Intro intro;
		TowerSetUp t = Scene(out intro);
		BrickData[] taken = { t.layers[2].bricks[0], t.layers[3].bricks[2], t.layers[4].bricks[1] };
		for (int s = 0; s < 3; s++)
		{
			BrickData b = taken[s];
			int row = b.row;
			t.BrickRemoveFromLayer(b);
			Assert.Equal(-1, b.row);
			Assert.Equal(2, t.layers[row].brickCount);
			Assert.Equal(18, t.height);

			// layer 18 is turned as the even layers are; slot s lies across layer 17 at x = s - 1
			b.obj.transform.rotation = Quaternion.Euler(0, 90, 0);
			b.obj.transform.position = new Vector3(s - 1, t.brickHeight * 17.5f + 2.5f, 0);
			Assert.False(t._CheckPivotBrick(b, t.layers[17]));		// still held above the tower
			b.obj.transform.position = new Vector3(s - 1, t.brickHeight * 18.5f, 0);
			Assert.True(t._CheckPivotBrick(b, t.layers[17]));
			t.BrickAddToCurrentLayer(b);
			Assert.Equal(18, b.row);
			Assert.Equal(s, b.layerIndex);
			Assert.Equal(s < 2 ? 18 : 19, t.height);
			Assert.Equal(s < 2 ? s + 1 : 0, t.currentLayer.brickCount);
		}
		Assert.Equal(new[] { true, true, true }, t.layers[18].slots);
		Assert.Same(t.layers[19], t.currentLayer);
		Assert.False(t.layers[4].hasCentreBrick);
		Assert.Equal(1, t.layers[4].bricks[0].edge);
	}
}
