// Stand-in for the Unity engine: textures, materials, meshes, renderers, lights and Graphics. Nothing is rendered:
// values are held and draws are noted in FrameRecorder.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat { ARGB32 = 5, RGB24 = 3 }

	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>
		/// The format and mipmap arguments are ignored here, while Unity uses them to choose the
		/// pixel format and whether mip levels are made.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		public void SetPixels(Color[] colors) { SetPixels(colors, 0); }
		/// <summary>
		/// This stub ignores miplevel and always checks the array against the full width times
		/// height, while Unity writes the given mip level and expects that level's smaller size.
		/// </summary>
		public void SetPixels(Color[] colors, int miplevel)
		{
			if (colors == null || colors.Length != width * height) throw new ArgumentException("SetPixels: array size does not match the texture");
			pixels = (Color[])colors.Clone();
		}
		/// <summary>
		/// Empty here, while Unity uploads the set pixels to the GPU.
		/// </summary>
		public void Apply() { }

		// Takes the size of a PNG or JPEG; the pixels themselves are not decoded (blank).
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24) return false;
			if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
				return Resize(Be(data, 16, 4), Be(data, 20, 4));
			if (data[0] != 0xFF || data[1] != 0xD8) return false;
			for (int i = 2; i + 9 < data.Length && data[i] == 0xFF; i += 2 + Be(data, i + 2, 2))
			{
				int m = data[i + 1];
				if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC) return Resize(Be(data, i + 7, 2), Be(data, i + 5, 2));
			}
			return false;
		}

		bool Resize(int w, int h) { width = w; height = h; pixels = null; return w > 0 && h > 0; }
		static int Be(byte[] d, int at, int n) { int v = 0; for (int i = 0; i < n; i++) v = (v << 8) | d[at + i]; return v; }

		// A real PNG (RGBA, 8 bit) of the texture's size and pixels (blank where none were set).
		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
				for (int y = height - 1; y >= 0; y--)
				{
					z.WriteByte(0);
					for (int x = 0; x < width; x++)
					{
						Color c = pixels != null ? pixels[y * width + x] : new Color(0, 0, 0, 0);
						foreach (float f in new[] { c.r, c.g, c.b, c.a }) z.WriteByte((byte)Math.Round(Math.Clamp(f, 0f, 1f) * 255));
					}
				}
			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
			var ihdr = new byte[13];
			for (int i = 0; i < 4; i++) { ihdr[i] = (byte)(width >> (24 - 8 * i)); ihdr[4 + i] = (byte)(height >> (24 - 8 * i)); }
			ihdr[8] = 8; ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			var b = new byte[data.Length + 8];
			for (int i = 0; i < 4; i++) { b[i] = (byte)(data.Length >> (24 - 8 * i)); b[4 + i] = (byte)type[i]; }
			Array.Copy(data, 0, b, 8, data.Length);
			uint c = 0xFFFFFFFF;
			for (int i = 4; i < b.Length; i++) { c ^= b[i]; for (int k = 0; k < 8; k++) c = (c >> 1) ^ (0xEDB88320u & (0u - (c & 1))); }
			c = ~c;
			s.Write(b, 0, b.Length);
			s.Write(new[] { (byte)(c >> 24), (byte)(c >> 16), (byte)(c >> 8), (byte)c });
		}
	}

	public class Shader : Object { }
	public class Flare : Object { }

	public class Material : Object
	{
		public Texture mainTexture;
		internal Renderer owner;
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>(), scales = new Dictionary<string, Vector2>();

		public Material() { }
		public Material(Material source)
		{
			name = source.name; mainTexture = source.mainTexture;
			colors = new Dictionary<string, Color>(source.colors);
			offsets = new Dictionary<string, Vector2>(source.offsets);
			scales = new Dictionary<string, Vector2>(source.scales);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : Color.white; }
		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }
	}

	public class MaterialPropertyBlock
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public void AddColor(string name, Color value) { colors[name] = value; }
		public void Clear() { colors.Clear(); }
	}

	// Arrays are copied in and out, as Unity does.
	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		Vector2[] uvs = new Vector2[0];
		int[] tris = new int[0];
		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = (Vector2[])value.Clone(); } }
		public int[] triangles { get { return (int[])tris.Clone(); } set { tris = (int[])value.Clone(); } }
		public int vertexCount { get { return verts.Length; } }
		public void RecalculateBounds() { }
	}

	public class MeshFilter : Component { }

	// `material` gives this renderer its own copy of the shared material on first use, as Unity does.
	public class Renderer : Component
	{
		public Material[] sharedMaterials = { new Material() };
		public Material material
		{
			get
			{
				if (sharedMaterials[0].owner != this) sharedMaterials[0] = new Material(sharedMaterials[0]) { owner = this };
				return sharedMaterials[0];
			}
			set { sharedMaterials[0] = value; }
		}
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public enum LightType { Directional = 1, Point = 2 }

	public class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public float intensity = 1;
	}

	public class LensFlare : Behaviour
	{
		public Flare flare;
		public float brightness = 1;
		public Color color = Color.white;
	}

	public static class RenderSettings
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1);
		internal static void EngineReset() { ambientLight = new Color(0.2f, 0.2f, 0.2f, 1); }
	}

	public static class StaticBatchingUtility
	{
		/// <summary>
		/// Does nothing here, while Unity merges the static meshes under the root into batches.
		/// </summary>
		public static void Combine(GameObject staticBatchRoot) { }
	}

	// Meshes are queued for the frame's render (shown first in the next FrameRecorder frame); textures are drawn at once,
	// through GUI.matrix, in the Repaint pass.
	public static class Graphics
	{
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer)
		{
			DrawMesh(mesh, Matrix4x4.TRS(position, rotation, new Vector3(1, 1, 1)), material, layer);
		}

		/// <summary>
		/// Nothing is drawn and the matrix, layer, camera, submesh and property block are ignored.
		/// Only the material's main texture name is queued, while Unity renders the mesh with the
		/// material at the matrix.
		/// </summary>
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera = null, int submeshIndex = 0, MaterialPropertyBlock properties = null)
		{
			if (mesh == null || material == null) return;
			FrameRecorder.QueueMesh(new FrameItem { Kind = "mesh", Texture = material.mainTexture != null ? material.mainTexture.name : "" });
		}

		public static void DrawTexture(Rect screenRect, Texture texture) { DrawTexture(screenRect, texture, null); }
		public static void DrawTexture(Rect screenRect, Texture texture, Material mat)
		{
			if (texture != null) GUI.Record("texture", screenRect, null, texture, null);
		}
		/// <summary>
		/// The source rectangle and the four borders are ignored here, so the whole texture is
		/// recorded, while Unity draws only the source part and keeps the borders unstretched.
		/// </summary>
		public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder)
		{
			DrawTexture(screenRect, texture);
		}
		public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Color color, Material mat = null)
		{
			if (color.a > 0) DrawTexture(screenRect, texture);
		}
	}
}
