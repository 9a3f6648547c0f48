using System;
using System.IO;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

[Collection("engine")]
public class G5Scratch2Tests
{
	ITestOutputHelper o;
	public G5Scratch2Tests(ITestOutputHelper o) { this.o = o; }

	[Fact]
	public void ClassicTurn()
	{
		EngineRuntime.Reset(Path.Combine(Path.GetTempPath(), "g5s-" + Guid.NewGuid().ToString("N")));
		GameObject app = new GameObject("ApplicationController");
		TaskManagerScript taskMgr = app.AddComponent<TaskManagerScript>();
		taskMgr.enabled = false;
		taskMgr.gameOptions = new GameOptions { m_gameMode = GameMode.CLASSIC };
		app.AddComponent<OnlineMultiplayerManagerScript>().enabled = false;
		app.AddComponent<AudioManager>();
		GameObject osd = new GameObject("OSDCamera"); osd.AddComponent<Camera>(); osd.AddComponent<OSDElements>();
		taskMgr.LoadCommonTextureResources();
		GameObject cam = new GameObject("Main Camera");
		cam.active = false;
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>(); cam.AddComponent<MasterCamera>(); cam.AddComponent<UserCamera>(); cam.AddComponent<ZoomCamera>(); cam.AddComponent<GyroCam>();
		GameObject ground = new GameObject("GroundPlane");
		ground.transform.position = new Vector3(0, -0.5f, 0);
		ground.AddComponent<BoxCollider>().size = new Vector3(100, 1, 100);
		ground.AddComponent<GroundPlane>();
		new GameObject("CamLight").AddComponent<Light>();
		new GameObject("Directional light").AddComponent<Light>();

		GameObject touch = EngineRuntime.CreatePrefab("TouchCollider");
		touch.layer = 8; touch.AddComponent<BoxCollider>(); touch.AddComponent<TouchColliderScript>();
		GameObject saTop = EngineRuntime.CreatePrefab("SATop");
		saTop.AddComponent<BoxCollider>().isTrigger = true;
		GameObject text = EngineRuntime.CreatePrefab("OSDText");
		text.AddComponent<GUIText>();

		GameObject ctrl = new GameObject("GameControlObj");
		ctrl.active = false;
		ctrl.AddComponent<GameFlow>().OSDTextPrefab = text;
		ctrl.AddComponent<GameTimer>();
		TowerSetUp t = ctrl.AddComponent<TowerSetUp>();
		ctrl.AddComponent<TowerStateCache>(); ctrl.AddComponent<PassNPlay>(); ctrl.AddComponent<ArcadeScript>();
		ctrl.AddComponent<Approx>().SATop = saTop;
		ctrl.AddComponent<BrickSelect>().TouchCollider = touch;
		ctrl.AddComponent<DragRigidbody>(); ctrl.AddComponent<Intro>(); ctrl.AddComponent<Replace>(); ctrl.AddComponent<Topple>();
		ctrl.AddComponent<InputMgr>(); ctrl.AddComponent<e>(); ctrl.AddComponent<ReplacePrepare>(); ctrl.AddComponent<MoveRecorder>(); ctrl.AddComponent<ReplayMove>();
		cam.active = true;
		ctrl.active = true;
		EngineRuntime.Step();
		GameFlow gf = ctrl.GetComponent<GameFlow>();
		cam.GetComponent<UserCamera>().Awake(); cam.GetComponent<ZoomCamera>().Awake(); cam.GetComponent<GyroCam>().Awake();
		Environment.ENVIROShad.AddComponent<MeshRenderer>();
		EngineRuntime.Errors.Clear();
		gf.Jenga_Begin();
		EngineRuntime.Frames(40);
		o.WriteLine("phase " + GameFlow.gamePhase + " height " + t.height + " bricks " + t.BrickGetCount());
		BrickSelect bs = ctrl.GetComponent<BrickSelect>();
		e ex = ctrl.GetComponent<e>();
		BrickData b = t.layers[5].bricks[0];
		bs.SetBrickSelected(b);
		bs.BS_SetApproxForInteractions();
		EngineRuntime.Step();
		b.obj.transform.position += b.obj.transform.right * 4;
		ex.interactMode = 6;
		for (int i = 0; i < 60 && GameFlow.gamePhase != GamePhases.iREPLACE; i++) {
			EngineRuntime.Step();
			var sc = b.obj.GetComponent<BrickSelectedScript>();
			if (i < 8) o.WriteLine("mode " + ex.interactMode + " upd " + (sc ? sc.updated : -1) + " cc " + (sc ? sc.collisionCount2 : -1) + " kin " + b.obj.rigidbody.isKinematic + " y " + b.obj.transform.position.y + " phase " + GameFlow.gamePhase);
		}
		o.WriteLine("phase " + GameFlow.gamePhase + " brick row " + b.row + " pos " + b.obj.transform.position + " l5 " + t.layers[5].brickCount);
		EngineRuntime.Frames(30);
		Replace rep = ctrl.GetComponent<Replace>();
		o.WriteLine("replace mode " + rep.replaceMode + " pos " + b.obj.transform.position);
		b.obj.rigidbody.useGravity = true;
		for (int i = 0; i < 120 && GameFlow.gamePhase == GamePhases.iREPLACE; i++) EngineRuntime.Step();
		o.WriteLine("phase " + GameFlow.gamePhase + " height " + t.height + " cur " + t.currentLayer.brickCount + " brick row " + b.row + " slot " + b.layerIndex + " pos " + b.obj.transform.position);
		EngineRuntime.Frames(100);
		o.WriteLine("phase " + GameFlow.gamePhase + " unstable " + t.isUnstable);
		foreach (var e in EngineRuntime.Errors) o.WriteLine(e.ToString().Split('\n')[0] + " " + e.StackTrace?.Split('\n')[0]);
		foreach (var l in EngineRuntime.Log) if (l.StartsWith("EXC") || l.StartsWith("ERR")) o.WriteLine(l.Split('\n')[0]);
	}
}
