// Stand-in for the Unity engine: Resources. Assets are blank placeholders typed by the asked type or the path's folder;
// a TextAsset reads the file under 001_Assets/src/Resources/<path>.* (null when none ships).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal byte[] m_bytes = new byte[0];
		public byte[] bytes { get { return m_bytes; } }
		public string text { get { return Encoding.UTF8.GetString(m_bytes).TrimStart('\uFEFF'); } }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
		public const int PlaceholderTextureSize = 64;

		public static Object Load(string path) { return Load(path, null); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = path + "|" + systemTypeInstance;
			if (s_cache.TryGetValue(key, out Object cached) && cached) return cached;
			Object o = Make(path, systemTypeInstance);
			if ((object)o == null) return null;
			o.name = path.Substring(path.LastIndexOf('/') + 1);
			return s_cache[key] = o;
		}

		static string FindFile(string path)
		{
			string full = Path.Combine(EngineRuntime.ResourcesFolder, path.Replace('/', Path.DirectorySeparatorChar));
			string dir = Path.GetDirectoryName(full), stem = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileName(f) == stem || Path.GetFileNameWithoutExtension(f) == stem);
		}

		static Object Make(string path, Type type)
		{
			if (type == null || type == typeof(Object))
			{
				string folder = path.Split('/')[0].ToLowerInvariant();
				type = folder == "fonts" ? typeof(Font) : folder == "models" || folder == "prefabs" ? typeof(GameObject)
					: folder == "sounds" || folder == "audio" ? typeof(AudioClip) : folder == "materials" ? typeof(Material)
					: FindFile(path) != null ? typeof(TextAsset) : typeof(Texture2D);
			}
			if (type == typeof(TextAsset))
			{
				string file = FindFile(path);
				return file == null ? null : new TextAsset { m_bytes = File.ReadAllBytes(file) };
			}
			if (type == typeof(GameObject))
			{
				// A model placeholder: like an imported model, it has a mesh and a renderer at its root.
				GameObject model = EngineRuntime.CreatePrefab(path.Substring(path.LastIndexOf('/') + 1));
				model.AddComponent(typeof(MeshFilter));
				model.AddComponent(typeof(MeshRenderer));
				return model;
			}
			if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(PlaceholderTextureSize, PlaceholderTextureSize);
			if (type == typeof(Font)) return new Font();
			if (type == typeof(AudioClip)) return new AudioClip();
			if (type == typeof(Material)) return new Material();
			if (type == typeof(Flare)) return new Flare();
			return null;
		}

		/// <summary>
		/// Only drops the cache entry, so the next Load makes a fresh placeholder while the old
		/// object stays usable; Unity frees the asset's loaded data instead.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (var kv in s_cache.Where(kv => ReferenceEquals(kv.Value, assetToUnload)).ToList()) s_cache.Remove(kv.Key);
		}
		/// <summary>
		/// Returns an operation that is already done and frees nothing; in Unity the operation
		/// finishes later, once unused assets are unloaded.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}
}
