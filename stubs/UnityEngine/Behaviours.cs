// Stand-in for the Unity engine: Behaviour, MonoBehaviour (lifecycle state, coroutines), Coroutine, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool m_enabled = true;
		public bool enabled
		{
			get { return m_enabled; }
			set { if (m_enabled == value) return; m_enabled = value; if (this is MonoBehaviour mb) EngineRuntime.RefreshEnabled(mb); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken, m_started, m_onEnabled;

		// SceneModifier's subclasses override Update; the runtime skips this empty one.
		public virtual void Update() { }

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine, null); }
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = EngineRuntime.FindMessage(GetType(), methodName, value != null ? 1 : 0) ?? EngineRuntime.FindMessage(GetType(), methodName, value != null ? 0 : 1);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
			IEnumerator e;
			try { e = m.Invoke(this, args) as IEnumerator; }
			catch (TargetInvocationException ex) { EngineRuntime.ReportException(ex.InnerException ?? ex); return null; }
			return Coroutine.Start(this, e, methodName);
		}
	}

	public sealed class Coroutine
	{
		internal static readonly List<Coroutine> s_all = new List<Coroutine>();
		internal MonoBehaviour m_owner;
		internal string m_method;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal object m_wait;
		internal bool m_done;
		internal int m_lastFrame;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) return null;
			var c = new Coroutine { m_owner = owner, m_method = method };
			c.m_stack.Push(routine);
			s_all.Add(c);
			c.Advance();
			return c;
		}

		internal static void Stop(MonoBehaviour owner, string method)
		{
			foreach (var c in s_all) if (ReferenceEquals(c.m_owner, owner) && (method == null || c.m_method == method)) c.m_done = true;
		}

		internal bool Ready
		{
			get
			{
				switch (m_wait)
				{
					case null: return true;
					case AsyncOperation op: return op.isDone;
					case WWW www: return www.isDone;
					case Coroutine co: return co.m_done;
					// Any other yielded object resumes on the next frame here, whereas in Unity a
					// yield instruction such as WaitForSeconds keeps the coroutine waiting.
					default: return true;
				}
			}
		}

		internal void Advance()
		{
			m_lastFrame = Time.frameCount;
			while (!m_done)
			{
				if (m_stack.Count == 0) { m_done = true; break; }
				IEnumerator e = m_stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { EngineRuntime.ReportException(ex); m_done = true; break; }
				if (!more) { m_stack.Pop(); continue; }
				if (e.Current is IEnumerator nested) { m_stack.Push(nested); continue; }
				m_wait = e.Current;
				return;
			}
			s_all.Remove(this);
		}

		// One pass per frame, after Update: resume every coroutine whose wait is over and that did not yield this frame.
		internal static void RunAll()
		{
			foreach (var c in s_all.ToArray())
			{
				if (c.m_done) { s_all.Remove(c); continue; }
				if (c.m_lastFrame == Time.frameCount || !c.Ready) continue;
				c.Advance();
			}
		}
	}

	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
	}
}
