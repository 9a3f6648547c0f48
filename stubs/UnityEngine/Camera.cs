// Stand-in for the Unity engine: Camera. Real perspective (or orthographic) projection from the camera's transform onto
// its pixel rect of the screen (Screen.width x Screen.height); screen points have their origin bottom left, as Unity's.
using System;

namespace UnityEngine
{
	/// <summary>
	/// This enum holds only Skybox and Depth, with the values Unity gives them; Unity's SolidColor
	/// (2) and Nothing (4) do not exist here, so code that sets them does not compile.
	/// </summary>
	public enum CameraClearFlags { Skybox = 1, Depth = 3 }

	public class Camera : Behaviour
	{
		float m_Aspect = -1f;

		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float depth;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Rect rect = new Rect(0, 0, 1, 1);

		public static Camera main
		{
			get
			{
				foreach (Camera c in EngineRuntime.AllComponents<Camera>())
					if (c.enabled && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}
		public static Camera mainCamera => main;

		public Rect pixelRect
		{
			get => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
			set => rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height);
		}
		public float aspect
		{
			get { if (m_Aspect > 0f) return m_Aspect; Rect r = pixelRect; return r.height > 0f ? r.width / r.height : 1f; }
			set => m_Aspect = value;
		}

		// Camera space looks down -z (OpenGL convention), as Unity's.
		public Matrix4x4 cameraToWorldMatrix => Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one) * Matrix4x4.Scale(new Vector3(1, 1, -1));

		// Half size of the view at distance 1 (perspective) or absolute (orthographic).
		Vector2 HalfView => orthographic ? new Vector2(orthographicSize * aspect, orthographicSize)
			: new Vector2((float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * aspect, (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad));

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			Vector2 hv = HalfView;
			float k = orthographic || Math.Abs(l.z) < 1e-6f ? 1f : l.z;
			return new Vector3((l.x / (k * hv.x) + 1f) * 0.5f, (l.y / (k * hv.y) + 1f) * 0.5f, l.z);
		}
		public Vector3 ViewportToScreenPoint(Vector3 v)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 p)
		{
			Rect r = pixelRect;
			return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
		public Ray ViewportPointToRay(Vector3 v)
		{
			Vector2 hv = HalfView;
			Quaternion r = transform.rotation;
			float x = (v.x * 2f - 1f) * hv.x, y = (v.y * 2f - 1f) * hv.y;
			if (orthographic) return new Ray(transform.position + r * new Vector3(x, y, nearClipPlane), r * Vector3.forward);
			Vector3 d = r * new Vector3(x, y, 1f);
			return new Ray(transform.position + d * nearClipPlane, d);
		}
		public Ray ScreenPointToRay(Vector3 p) => ViewportPointToRay(ScreenToViewportPoint(p));
	}
}
