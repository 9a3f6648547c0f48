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

		public Component GetComponent(Type type) { return m_go.GetComponent(type); }
		public Component GetComponent(string type) { return m_go.GetComponent(type); }
		public T GetComponent<T>() { return m_go.GetComponent<T>(); }

		public Rigidbody rigidbody { get { return m_go.rigidbody; } }
		public Renderer renderer { get { return m_go.renderer; } }
		public Camera camera { get { return m_go.camera; } }
		public Animation animation { get { return m_go.animation; } }
	}
}
