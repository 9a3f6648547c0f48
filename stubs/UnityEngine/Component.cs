// Stand-in for the Unity engine: Component (attached to a GameObject; lookup shortcuts).
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_go;

		internal override string NameImpl
		{
			get { return (object)m_go != null ? m_go.name : base.NameImpl; }
			set { if ((object)m_go != null) m_go.name = value; else base.NameImpl = value; }
		}
		public GameObject gameObject { get { return m_go; } }
		public Transform transform { get { return m_go?.m_transform; } }
		public string tag { get { return m_go.tag; } set { m_go.tag = value; } }

		public Component GetComponent(Type type) { return m_go.GetComponent(type); }
		public Component GetComponent(string type) { return m_go.GetComponent(type); }
		public T GetComponent<T>() { return m_go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_go.GetComponents<T>(); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return m_go.GetComponentsInChildren(type, includeInactive); }
		public void SendMessage(string methodName) { m_go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_go.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_go.SendMessage(methodName, value, options); }

		public Rigidbody rigidbody { get { return m_go.rigidbody; } }
		public Collider collider { get { return m_go.collider; } }
		public Renderer renderer { get { return m_go.renderer; } }
		public Camera camera { get { return m_go.camera; } }
		public Light light { get { return m_go.light; } }
		public Animation animation { get { return m_go.animation; } }
		public AudioSource audio { get { return m_go.audio; } }
		public GUIText guiText { get { return m_go.guiText; } }
		public GUITexture guiTexture { get { return m_go.guiTexture; } }
	}
}
