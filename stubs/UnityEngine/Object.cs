// Stand-in for the Unity engine: UnityEngine.Object (names, instance ids, deferred Destroy, Instantiate, Unity-style null).
using System;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextId;
		internal int m_id = ++s_nextId;
		internal bool m_destroyed;
		string m_name = "";

		internal virtual string NameImpl { get { return m_name; } set { m_name = value ?? ""; } }
		public string name { get { return NameImpl; } set { NameImpl = value; } }
		public int GetInstanceID() { return m_id; }
		internal bool IsDestroyed { get { return m_destroyed; } }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null, bn = (object)b == null;
			if (an && bn) return true;
			if (bn) return a.m_destroyed;
			if (an) return b.m_destroyed;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return (object)o != null && !o.m_destroyed; }
		public override bool Equals(object o) { return o is Object ob ? this == ob : (o == null && m_destroyed); }
		public override int GetHashCode() { return m_id; }

		public static void Destroy(Object obj) { if ((object)obj != null) EngineRuntime.QueueDestroy(obj); }
		public static void DestroyObject(Object obj) { Destroy(obj); }
		public static void DestroyImmediate(Object obj) { if ((object)obj != null) EngineRuntime.DestroyNow(obj); }
		/// <summary>
		/// Here the root of a child object is kept, unlike Unity, which keeps only root objects and
		/// warns when given anything else.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if ((object)go != null) go.transform.root.gameObject.m_keep = true;
		}

		public static Object Instantiate(Object original) { return EngineRuntime.Instantiate(original, false, default(Vector3), default(Quaternion)); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return EngineRuntime.Instantiate(original, true, position, rotation); }
		internal Object CloneAsset()
		{
			var copy = (Object)MemberwiseClone();
			copy.m_id = ++s_nextId;
			copy.m_destroyed = false;
			copy.name = name + "(Clone)";
			return copy;
		}
	}
}
