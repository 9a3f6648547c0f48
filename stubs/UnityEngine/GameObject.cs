// Stand-in for the Unity engine: GameObject (components, activation, Find, SendMessage).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true, m_prefab, m_keep;
		string m_tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool prefab)
		{
			this.name = name;
			m_prefab = prefab;
			m_transform = new Transform();
			m_transform.m_go = this;
			m_components.Add(m_transform);
			if (!prefab) EngineRuntime.s_objects.Add(this);
		}

		public Transform transform { get { return m_transform; } }
		/// <summary>
		/// Any string is accepted as a tag here, unlike Unity, which reports an error for a tag
		/// that is not defined.
		/// </summary>
		public string tag { get { return m_tag; } set { m_tag = value; } }
		public int layer { get; set; }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy { get { return m_activeSelf && ((object)m_transform.m_parent == null || m_transform.m_parent.m_go.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			m_activeSelf = value;
			EngineRuntime.ActivationChanged(this);
		}
		public void SetActiveRecursively(bool state)
		{
			m_activeSelf = state;
			foreach (Transform c in m_transform.m_children.ToArray()) c.m_go.SetActiveRecursively(state);
			EngineRuntime.ActivationChanged(this);
		}

		/// <summary>
		/// Only the object's name is compared here, so a path such as "Parent/Child", which Unity's
		/// Find resolves through the hierarchy, matches nothing unless an object has that literal
		/// name.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (var g in EngineRuntime.s_objects)
				if (!g.m_destroyed && g.name == name && g.activeInHierarchy) return g;
			return null;
		}

		public Component AddComponent(Type componentType) { return EngineRuntime.AddComponent(this, componentType); }
		public Component AddComponent(string className)
		{
			Type t = EngineRuntime.FindComponentType(className);
			if (t == null) { Debug.LogError("AddComponent: no component type named '" + className + "'"); return null; }
			return AddComponent(t);
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (var c in m_components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			Type t = EngineRuntime.FindComponentType(type);
			return t == null ? null : GetComponent(t);
		}
		public T GetComponent<T>() { foreach (var c in m_components) if (c is T t) return t; return default(T); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var list = new List<Component>();
			CollectInChildren(type, includeInactive, list);
			return list.ToArray();
		}
		void CollectInChildren(Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !activeInHierarchy) return;
			list.AddRange(m_components.Where(type.IsInstanceOfType));
			foreach (Transform c in m_transform.m_children) c.m_go.CollectInChildren(type, includeInactive, list);
		}

		public void SendMessage(string methodName) { EngineRuntime.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { EngineRuntime.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { EngineRuntime.SendMessage(this, methodName, value, true, options); }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
	}
}
