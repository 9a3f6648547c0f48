using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class IOUtilTests
{
	static void Fill(TowerCache t, int seed)
	{
		t.height = 2 + seed;
		t.layerBrickCount = 7 + seed;
		for (int i = 0; i <= t.height; i++)
		{
			t.layerCache[i].hasCentreBrick = (i + seed) % 2 == 0;
			t.layerCache[i].brickCount = 3 - (i + seed) % 2;
			for (int k = 0; k < 3; k++)
				t.layerCache[i].bricksIDs[k] = (i * 3 + k + seed) % 54;
		}
		for (int i = 0; i < 54; i++)
		{
			BrickCache b = t.brickCache[i];
			b.position = new Vector3(i * 0.25f, seed + i, -i);
			float x = 0.01f * i, y = 0.1f, z = -0.2f;
			b.rotation = new Quaternion(x, y, z, Mathf.Sqrt(1f - x * x - y * y - z * z));
			b.layerIndex = i % 3;
			b.row = (i / 3 + seed) % 64;
			b.edge = i % 2;
			b.thickness = (i + seed) % 4;
			b.load = (i + 1) % 4;
		}
	}

	static void AssertSame(TowerCache a, TowerCache b)
	{
		Assert.Equal(a.height, b.height);
		Assert.Equal(a.layerBrickCount, b.layerBrickCount);
		for (int i = 0; i <= a.height; i++)
		{
			Assert.Equal(a.layerCache[i].hasCentreBrick, b.layerCache[i].hasCentreBrick);
			Assert.Equal(a.layerCache[i].brickCount, b.layerCache[i].brickCount);
			Assert.Equal(a.layerCache[i].bricksIDs, b.layerCache[i].bricksIDs);
		}
		for (int i = 0; i < 54; i++)
		{
			BrickCache x = a.brickCache[i], y = b.brickCache[i];
			Assert.Equal(x.position, y.position);
			Assert.Equal(x.rotation.x, y.rotation.x);
			Assert.Equal(x.rotation.z, y.rotation.z);
			Assert.Equal(x.rotation.w, y.rotation.w, 4);
			Assert.Equal(new[] { x.layerIndex, x.row, x.edge, x.thickness, x.load }, new[] { y.layerIndex, y.row, y.edge, y.thickness, y.load });
		}
	}

	// data.twr as MoveRecorder saves a move (the move, then both tower states through TowerStateCache) and loads it back.
	[Fact]
	public void MoveFileRoundTripsThroughMoveRecorderAndTowerCache()
	{
		string dir = Path.Combine(Path.GetTempPath(), "jenga-ioutil-" + Guid.NewGuid().ToString("N"));
		EngineRuntime.Reset(dir);
		TowerStateCache saved = new GameObject("GameControlObj").AddComponent<TowerStateCache>();
		Fill(saved.towerMain[0], 0);
		Fill(saved.towerMain[1], 1);
		Quaternion extractRotation = new Quaternion(0.5f, -0.5f, 0.5f, 0.5f);
		MoveRecorder.towerStateCache = saved;
		MoveRecorder.currentMove = new TMoveData { phase = 3, brickID = 17, extractPosition = new Vector3(1.5f, 2f, -3f), extractRotation = extractRotation };
		MoveRecorder.SaveMove("data.twr");
		Assert.True(File.Exists(Path.Combine(dir, "data.twr")));

		TowerStateCache loaded = new GameObject("Loaded").AddComponent<TowerStateCache>();
		MoveRecorder.towerStateCache = loaded;
		MoveRecorder.currentMove = new TMoveData();
		MoveRecorder.LoadMove("data.twr");

		Assert.Equal(3, MoveRecorder.currentMove.phase);
		Assert.Equal(17, MoveRecorder.currentMove.brickID);
		Assert.Equal(new Vector3(1.5f, 2f, -3f), MoveRecorder.currentMove.extractPosition);
		Assert.Equal(extractRotation, MoveRecorder.currentMove.extractRotation);
		AssertSame(saved.towerMain[0], loaded.towerMain[0]);
		AssertSame(saved.towerMain[1], loaded.towerMain[1]);

		// TowerStateCache.LoadTowerDataBlockPath rests on a missing file failing to open.
		Assert.False(IOUtil.IOU_OpenFile(Path.Combine(dir, "missing.twr"), EIOUMode.IOU_READ));
	}
}
