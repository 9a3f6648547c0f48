using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine runtime rules the game's start rests on: message order, deferred destroy with Unity-style null,
// level loads that keep DontDestroyOnLoad objects, coroutines waiting on a load, and a host tap reaching InputMgr.
[Collection("engine")]
public class EngineRuntimeTests
{
	static readonly List<string> calls = new List<string>();

	class Base : MonoBehaviour
	{
		public virtual void Main() { calls.Add(name + ".Main"); }
		public new virtual void Update() { calls.Add(name + ".BaseUpdate"); }
	}
	class Probe : Base
	{
		void Awake() { calls.Add(name + ".Awake"); }
		public void Start() { calls.Add(name + ".Start"); }
		public override void Update() { calls.Add(name + ".Update"); }
		public static void LateUpdate() { calls.Add("static"); }
		void OnGUI() { calls.Add(name + ".OnGUI." + Event.current.type); }
		void OnDestroy() { calls.Add(name + ".OnDestroy"); }
		void OnLevelWasLoaded(int level) { calls.Add(name + ".Loaded" + level); }
	}
	class Loader : MonoBehaviour
	{
		public IEnumerator Load()
		{
			calls.Add("before");
			yield return Application.LoadLevelAsync("Next");
			calls.Add("after:" + (GameObject.Find("NextObj") != null));
		}
	}

	static void Fresh()
	{
		EngineRuntime.Reset(Path.Combine(Path.GetTempPath(), "engine-" + Guid.NewGuid().ToString("N")));
		calls.Clear();
	}

	[Fact]
	public void MessagesRunAwakeAtOnceThenMainStartBeforeUpdate()
	{
		Fresh();
		new GameObject("p").AddComponent<Probe>();
		Assert.Equal(new[] { "p.Awake" }, calls);
		EngineRuntime.Step();
		Assert.Equal(new[] { "p.Awake", "p.Main", "p.Start", "p.Update", "p.OnGUI.Layout", "p.OnGUI.Repaint" }, calls);
	}

	[Fact]
	public void DestroyTakesEffectAtFrameEndAndThenEqualsNull()
	{
		Fresh();
		GameObject go = new GameObject("p");
		Probe p = go.AddComponent<Probe>();
		Object.Destroy(go);
		Assert.True(go != null && GameObject.Find("p") == go);
		EngineRuntime.Step();
		Assert.True(go == null && p == null && !go);
		Assert.Null(GameObject.Find("p"));
		Assert.Contains("p.OnDestroy", calls);
	}

	[Fact]
	public void LevelLoadKeepsDontDestroyOnLoadAndTellsEveryone()
	{
		Fresh();
		EngineRuntime.RegisterScene(1, "Menu", level => new GameObject("menu").AddComponent<Probe>());
		GameObject kept = new GameObject("kept"), lost = new GameObject("lost");
		kept.AddComponent<Probe>();
		Object.DontDestroyOnLoad(kept);
		Application.LoadLevel(1);
		EngineRuntime.Step();
		Assert.True(kept && !lost && GameObject.Find("menu"));
		Assert.Equal(1, Application.loadedLevel);
		Assert.Contains("kept.Loaded1", calls);
		Assert.Contains("menu.Loaded1", calls);
	}

	[Fact]
	public void CoroutineRunsToFirstYieldAndWaitsForTheAsyncLoad()
	{
		Fresh();
		EngineRuntime.RegisterScene(2, "Next", level => new GameObject("NextObj"));
		GameObject go = new GameObject("loader");
		Object.DontDestroyOnLoad(go);
		Loader l = go.AddComponent<Loader>();
		l.StartCoroutine(l.Load());
		Assert.Equal(new[] { "before" }, calls);
		EngineRuntime.Step();
		Assert.Equal(new[] { "before" }, calls);
		EngineRuntime.Step();
		Assert.Equal(new[] { "before", "after:True" }, calls);
	}

	[Fact]
	public void HostTapIsAPressThenAReleaseForInputMgr()
	{
		Fresh();
		InputMgr input = new GameObject("input").AddComponent<InputMgr>();
		EngineRuntime.Step();
		EngineRuntime.Tap(100, 30);
		EngineRuntime.Step();
		input.InpMgr_Update();
		Assert.True(input.InpMgr_GetTouchPressed(0));
		Assert.Equal(new Vector3(100, 450, 0), input.InpMgr_GetTouchPos(0));
		EngineRuntime.Step();
		input.InpMgr_Update();
		Assert.True(input.InpMgr_GetTouchReleased(0));
	}
}
