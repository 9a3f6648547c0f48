// Stand-in for the Unity engine's player loop: EngineRuntime is the host/test API (scenes, frames, input, logs)
// and dispatches the lifecycle messages by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineRuntime
	{
		internal static readonly List<GameObject> s_objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static readonly List<Object> s_pendingDestroy = new List<Object>();
		static readonly Dictionary<int, (string name, Action<int> build)> s_scenes = new Dictionary<int, (string, Action<int>)>();
		internal static readonly List<(int index, string name, bool additive, AsyncOperation op)> s_pendingLoads = new List<(int, string, bool, AsyncOperation)>();
		static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();
		static Dictionary<string, Type> s_componentTypes;
		static int s_assemblyCount;
		static double s_fixedAccumulator;
		static string s_resourcesFolder;
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static readonly List<string> Log = new List<string>();
		public static readonly List<Exception> Errors = new List<Exception>();
		public static readonly List<string> OpenedUrls = new List<string>();
		public static bool EchoLog;
		public static bool QuitRequested { get; internal set; }
		public static string DataFolder { get; private set; } = Path.Combine(Path.GetTempPath(), "jenga-data");
		public static int Frame { get { return Time.frameCount; } }
		public static List<T> AllComponents<T>()
		{
			var list = new List<T>();
			foreach (var g in s_objects.ToArray())
				if (!g.m_destroyed && g.activeInHierarchy) list.AddRange(g.m_components.OfType<T>());
			return list;
		}

		public static string ResourcesFolder
		{
			get
			{
				if (s_resourcesFolder != null) return s_resourcesFolder;
				foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
					for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
						if (Directory.Exists(Path.Combine(d.FullName, "001_Assets")))
							return s_resourcesFolder = Path.Combine(d.FullName, "001_Assets", "src", "Resources");
				return s_resourcesFolder = Path.Combine(Directory.GetCurrentDirectory(), "Resources");
			}
			set { s_resourcesFolder = value; }
		}

		public static void Reset(string dataFolder)
		{
			Directory.CreateDirectory(dataFolder);
			DataFolder = Path.GetFullPath(dataFolder);
			foreach (var g in s_objects) { g.m_destroyed = true; foreach (var c in g.m_components) c.m_destroyed = true; }
			s_objects.Clear(); s_behaviours.Clear(); s_pendingDestroy.Clear(); s_scenes.Clear(); s_pendingLoads.Clear();
			Coroutine.s_all.Clear();
			Log.Clear(); Errors.Clear(); OpenedUrls.Clear();
			QuitRequested = false;
			s_fixedAccumulator = 0;
			Application.s_loadedLevel = -1; Application.s_loadedLevelName = "";
			Time.ResetClock();
			Input.ResetInput();
			Screen.width = 320; Screen.height = 480;
			Resources.s_cache.Clear();
			PlayerPrefs.LoadFrom(Path.Combine(DataFolder, "PlayerPrefs.txt"));
			foreach (Type t in typeof(EngineRuntime).Assembly.GetTypes())
			{
				if (t.ContainsGenericParameters) continue;
				MethodInfo m = t.GetMethod("EngineReset", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (m != null) m.Invoke(null, null);
			}
		}

		public static void RegisterScene(int index, string name, Action<int> build) { s_scenes[index] = (name, build); }
		internal static bool FindScene(ref int index, ref string name)
		{
			if (name != null) { string n = name; var e = s_scenes.FirstOrDefault(kv => kv.Value.name == n); if (e.Value.build == null) return false; index = e.Key; return true; }
			if (!s_scenes.ContainsKey(index)) return false;
			name = s_scenes[index].name;
			return true;
		}

		public static GameObject CreatePrefab(string name) { return new GameObject(name, true); }

		// ---- frame loop ----
		public static void Frames(int n) { for (int i = 0; i < n; i++) Step(); }
		public static void StepFor(float seconds) { Frames((int)Math.Ceiling(seconds * 30f - 1e-4)); }
		public static void Step()
		{
			Time.BeginFrame();
			Input.NextFrame();
			RunStarts();
			s_fixedAccumulator += Time.deltaTime;
			while (s_fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
			{
				s_fixedAccumulator -= Time.fixedDeltaTime;
				float dt = Time.deltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
				Guard(() => Physics.Simulate(Time.fixedDeltaTime));
				Time.deltaTime = dt;
			}
			Broadcast("Update");
			Coroutine.RunAll();
			Broadcast("LateUpdate");
			ProcessDestroys();	// Unity destroys after the update loop, before rendering and OnGUI
			Guard(() => FrameRecorder.BeginFrame());
			// OnGUI gets only one Layout pass and one Repaint pass each frame here, while Unity
			// also calls it for mouse, keyboard and other input events.
			Event.current.type = EventType.Layout;
			Broadcast("OnGUI");
			Event.current.type = EventType.Repaint;
			Broadcast("OnGUI");
			Guard(() => FrameRecorder.RecordSceneElements());
			ProcessDestroys();
			ProcessLoads();
		}

		static void RunStarts()
		{
			for (int i = 0; i < s_behaviours.Count; i++)
			{
				MonoBehaviour b = s_behaviours[i];
				if (b.m_started || !b.m_awoken || !IsLive(b)) continue;
				b.m_started = true;
				Invoke(b, "Main");
				if (IsLive(b)) Invoke(b, "Start");
			}
		}

		static bool IsLive(MonoBehaviour b) { return !b.m_destroyed && b.m_enabled && b.m_go.activeInHierarchy; }

		// Only behaviours live as the pass begins get the message: one enabled during the pass gets it next frame.
		static void Broadcast(string message)
		{
			foreach (MonoBehaviour b in s_behaviours.Where(b => b.m_started && IsLive(b)).ToArray())
				if (IsLive(b))
				{
					if (message == "OnGUI") GUI.BeginOnGUI();
					Invoke(b, message);
				}
		}

		/// <summary>Sends OnApplicationPause(paused) to every live behaviour (the host's "app sent to background").</summary>
		public static void ApplicationPause(bool paused)
		{
			foreach (MonoBehaviour b in s_behaviours.ToArray()) if (b.m_awoken && IsLive(b)) Invoke(b, "OnApplicationPause", paused);
		}
		internal static void ApplicationQuit()
		{
			foreach (MonoBehaviour b in s_behaviours.ToArray()) if (b.m_awoken && !b.m_destroyed && b.m_go.activeInHierarchy) Invoke(b, "OnApplicationQuit");
		}

		// ---- messages by reflection ----
		internal static MethodInfo FindMessage(Type type, string name, int argCount)
		{
			var key = (type, name, argCount);
			if (s_methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				found = t.GetMethods(Flags).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethod);
				if (found != null) break;
			}
			return s_methods[key] = found;
		}

		static void Invoke(Component target, string name, params object[] args)
		{
			MethodInfo m = FindMessage(target.GetType(), name, args.Length);
			if (m != null) Call(target, m, args);
		}

		static object Call(object target, MethodInfo m, object[] args)
		{
			try
			{
				object r = m.Invoke(target, args.Length == 0 ? null : args);
				// Any message method that returns an IEnumerator, Update included, is started as a
				// coroutine here; Unity refuses Update as a coroutine and logs an error instead.
				if (r is IEnumerator routine && target is MonoBehaviour b) Coroutine.Start(b, routine, m.Name);
				return r;
			}
			catch (TargetInvocationException ex) { ReportException(ex.InnerException ?? ex); }
			catch (ArgumentException ex) { ReportException(ex); }
			return null;
		}

		static void Guard(Action a) { try { a(); } catch (Exception ex) { ReportException(ex); } }

		internal static void ReportException(Exception ex)
		{
			Errors.Add(ex);
			string at = (ex.StackTrace ?? "").Split('\n')[0].Trim();
			AddLog("EXCEPTION: " + ex.GetType().Name + ": " + ex.Message + " " + at);
		}

		internal static void AddLog(string line)
		{
			Log.Add(line);
			if (EchoLog) Console.WriteLine(line);
		}

		internal static void SendMessage(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = false;
			if (go.activeInHierarchy)
				foreach (Component c in go.m_components.ToArray())
				{
					if (c.m_destroyed) continue;
					MethodInfo m = FindMessage(c.GetType(), name, hasValue ? 1 : 0) ?? FindMessage(c.GetType(), name, hasValue ? 0 : 1);
					if (m == null) continue;
					received = true;
					ParameterInfo[] ps = m.GetParameters();
					object arg = hasValue ? value : (ps.Length == 1 && ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null);
					Call(c, m, ps.Length == 0 ? new object[0] : new[] { arg });
				}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// ---- components and activation ----
		internal static Type FindComponentType(string name)
		{
			if (s_componentTypes == null || (!s_componentTypes.ContainsKey(name) && AppDomain.CurrentDomain.GetAssemblies().Length != s_assemblyCount))
			{
				// Game assemblies may not be loaded yet when a type is first asked for by name: load what the scripts' assemblies reference.
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
					if (a == Assembly.GetEntryAssembly() || a.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine"))
						foreach (AssemblyName r in a.GetReferencedAssemblies())
							try { Assembly.Load(r); } catch (Exception) { }
				Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
				s_componentTypes = new Dictionary<string, Type>();
				s_assemblyCount = assemblies.Length;
				foreach (Assembly a in assemblies)
				{
					Type[] types;
					try { types = a.GetTypes(); } catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
					foreach (Type t in types)
						if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
						{
							if (!s_componentTypes.ContainsKey(t.Name) || t.Assembly == typeof(Component).Assembly) s_componentTypes[t.Name] = t;
							s_componentTypes[t.FullName] = t;
						}
				}
			}
			s_componentTypes.TryGetValue(name, out Type found);
			return found;
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (type == typeof(Transform)) return go.transform;
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_go = go;
			go.m_components.Add(c);
			if (c is MonoBehaviour b) { s_behaviours.Add(b); Wake(b); }
			return c;
		}

		static void Wake(MonoBehaviour b)
		{
			if (b.m_go.m_prefab || b.m_destroyed || !b.m_go.activeInHierarchy) return;
			if (!b.m_awoken) { b.m_awoken = true; Invoke(b, "Awake"); }
			RefreshEnabled(b);
		}

		internal static void RefreshEnabled(MonoBehaviour b)
		{
			bool on = b.m_awoken && !b.m_destroyed && b.m_enabled && b.m_go.activeInHierarchy;
			if (on == b.m_onEnabled) return;
			b.m_onEnabled = on;
			Invoke(b, on ? "OnEnable" : "OnDisable");
		}

		internal static void ActivationChanged(GameObject go)
		{
			if ((object)go == null || go.m_prefab) return;
			bool active = go.activeInHierarchy;
			foreach (Component c in go.m_components.ToArray())
				if (c is MonoBehaviour b)
				{
					if (active) Wake(b);
					else { RefreshEnabled(b); Coroutine.Stop(b, null); }
				}
			foreach (Transform child in go.m_transform.m_children.ToArray()) ActivationChanged(child.m_go);
		}

		// ---- destroy ----
		internal static void QueueDestroy(Object o) { if (!s_pendingDestroy.Contains(o)) s_pendingDestroy.Add(o); }

		static void ProcessDestroys()
		{
			while (s_pendingDestroy.Count > 0)
			{
				Object[] batch = s_pendingDestroy.ToArray();
				s_pendingDestroy.Clear();
				foreach (Object o in batch) DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (o.m_destroyed) return;
			if (o is GameObject go)
			{
				foreach (Transform child in go.m_transform.m_children.ToArray()) DestroyNow(child.m_go);
				foreach (Component c in go.m_components.ToArray()) if (!(c is Transform)) DestroyNow(c);
				go.m_transform.m_parent?.m_children.Remove(go.m_transform);
				go.m_transform.m_destroyed = true;
				go.m_destroyed = true;
				s_objects.Remove(go);
			}
			else if (o is Transform t) DestroyNow(t.m_go);
			else if (o is Component c)
			{
				if (c is MonoBehaviour b)
				{
					if (b.m_onEnabled) { b.m_onEnabled = false; Invoke(b, "OnDisable"); }
					if (b.m_awoken) Invoke(b, "OnDestroy");
					Coroutine.Stop(b, null);
					s_behaviours.Remove(b);
				}
				c.m_go?.m_components.Remove(c);
				c.m_destroyed = true;
			}
			else o.m_destroyed = true;
		}

		// ---- instantiate ----
		internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if ((object)src == null) return original.CloneAsset();
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree(src, map);
			root.name = src.name + "(Clone)";
			root.m_transform.m_localPosition = place ? position : src.m_transform.position;
			root.m_transform.m_localRotation = place ? rotation : src.m_transform.rotation;
			foreach (var pair in map.ToArray())
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			foreach (var pair in map.ToArray())
				if (pair.Value is GameObject g)
					foreach (Component c in g.m_components.ToArray()) if (c is MonoBehaviour b) { s_behaviours.Add(b); Wake(b); }
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			var g = new GameObject(src.name, false) { m_activeSelf = src.m_activeSelf, tag = src.tag, layer = src.layer };
			map[src] = g;
			map[src.m_transform] = g.m_transform;
			g.m_transform.m_localPosition = src.m_transform.m_localPosition;
			g.m_transform.m_localRotation = src.m_transform.m_localRotation;
			g.m_transform.m_localScale = src.m_transform.m_localScale;
			foreach (Component c in src.m_components)
			{
				if (c is Transform) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_go = g;
				if (c is Behaviour sb) ((Behaviour)copy).m_enabled = sb.m_enabled;
				g.m_components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.m_transform.m_children)
			{
				GameObject cg = CloneTree(child.m_go, map);
				cg.m_transform.m_parent = g.m_transform;
				g.m_transform.m_children.Add(cg.m_transform);
			}
			return g;
		}

		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			// Copies every instance field, private and non-serialized ones included, with
			// references into the cloned tree remapped; Unity's Instantiate copies only serialized
			// fields.
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Flags))
					f.SetValue(to, Remap(f.GetValue(from), map));
		}

		static object Remap(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			if (map.TryGetValue(v, out object mapped)) return mapped;
			if (v is Array a && !a.GetType().GetElementType().IsPrimitive)
			{
				var copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (v is Array prim) return prim.Clone();
			// Values that are neither arrays nor part of the cloned tree, such as a List or a
			// plain class instance, stay shared with the original, while Unity's serializer gives
			// the clone its own copies of serializable ones.
			return v;
		}

		// ---- level loads ----
		static void ProcessLoads()
		{
			// Loads asked for while these load (e.g. from Awake) wait for the next frame, as async loads take a frame at least.
			var loads = s_pendingLoads.ToArray();
			s_pendingLoads.Clear();
			foreach (var load in loads)
			{
				int index = load.index; string name = load.name;
				if (!FindScene(ref index, ref name))
				{
					Debug.LogError("Level '" + (load.name ?? load.index.ToString()) + "' couldn't be loaded because it has not been added to the build settings.");
					load.op.isDone = true;
					continue;
				}
				if (!load.additive)
				{
					foreach (GameObject g in s_objects.ToArray())
						if (!g.m_destroyed && (object)g.m_transform.m_parent == null && !g.m_keep) DestroyNow(g);
					Application.s_loadedLevel = index;
					Application.s_loadedLevelName = name;
				}
				Guard(() => s_scenes[index].build(index));
				if (!load.additive)
					foreach (MonoBehaviour b in s_behaviours.ToArray())
						if (b.m_awoken && !b.m_destroyed && b.m_go.activeInHierarchy) Invoke(b, "OnLevelWasLoaded", index);
				load.op.isDone = true;
			}
		}

		// ---- input for the host (screen-dump coordinates, origin top left) ----
		public static void Tap(float x, float y) { Input.QueueTap(new Vector2(x, Screen.height - y)); }
		public static void Drag(float x1, float y1, float x2, float y2, int frames = 10) { Input.QueueDrag(new Vector2(x1, Screen.height - y1), new Vector2(x2, Screen.height - y2), frames); }
		public static void Pinch(float x, float y, float d1, float d2, int frames = 10) { Input.QueuePinch(new Vector2(x, Screen.height - y), d1, d2, frames < 1 ? 1 : frames); }
		public static void Key(KeyCode key) { Input.QueueKey(key); }
		public static void KeyboardText(string text) { TouchScreenKeyboard.Answer(text); }
		public static bool InputPending { get { return Input.Pending; } }
	}
}
