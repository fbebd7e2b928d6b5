// Stand-in for UnityEngine.Coroutine, YieldInstruction and the yield instructions (WaitForSeconds, WaitUntil, ...), and the coroutine scheduler.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	// A running coroutine; yield it to wait until it ends.
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Root;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal bool m_Done;
		internal object m_Wait;
		internal int m_WaitFrame;
		internal float m_WaitUntil;

		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float m_Until = -1f;
		public float waitTime { get; set; }
		public WaitForSecondsRealtime(float time) { waitTime = time; }
		public override bool keepWaiting
		{
			get
			{
				if (m_Until < 0f)
					m_Until = Time.realtimeSinceStartup + waitTime;
				return Time.realtimeSinceStartup < m_Until;
			}
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return !m_Predicate(); } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return m_Predicate(); } }
	}

	// A scene load or unload in progress; done on the frame the stand-in carries it out.
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		public bool isDone { get { return m_Done; } }
		/// <summary>
		/// Only 0 or 1 in this stub; Unity reports values in between while the load or unload is
		/// under way.
		/// </summary>
		public float progress { get { return m_Done ? 1f : 0f; } }

		internal void Complete()
		{
			m_Done = true;
		}
	}

	// The scheduler: a coroutine is a stack of IEnumerators (nested ones on top) and what it waits for.
	internal static class Coroutines
	{
		internal static readonly List<Coroutine> s_All = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { m_Owner = owner, m_Root = routine };
			co.m_Stack.Push(routine);
			if (owner.m_Coroutines == null)
				owner.m_Coroutines = new List<Coroutine>();
			owner.m_Coroutines.Add(co);
			s_All.Add(co);
			Advance(co);
			return co;
		}

		internal static void Stop(Coroutine co)
		{
			if (co.m_Done)
				return;
			co.m_Done = true;
			co.m_Stack.Clear();
			co.m_Owner?.m_Coroutines?.Remove(co);
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			if (owner.m_Coroutines == null)
				return;
			foreach (var co in owner.m_Coroutines.ToArray())
				Stop(co);
		}

		// Runs the coroutine until it yields something to wait for, or ends.
		static void Advance(Coroutine co)
		{
			co.m_Wait = null;
			while (!co.m_Done)
			{
				if (co.m_Stack.Count == 0)
				{
					Stop(co);
					return;
				}
				var top = co.m_Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e, co.m_Owner);
					Stop(co);
					return;
				}
				if (co.m_Done)
					return;
				if (!more)
				{
					co.m_Stack.Pop();
					continue;
				}
				var y = top.Current;
				if (y is IEnumerator && !(y is CustomYieldInstruction))
				{
					co.m_Stack.Push((IEnumerator)y);
					continue;
				}
				co.m_Wait = y;
				co.m_WaitFrame = Time.frameCount;
				if (y is WaitForSeconds)
					co.m_WaitUntil = Time.time + ((WaitForSeconds)y).m_Seconds;
				return;
			}
		}

		internal enum Phase { FixedUpdate, Update, EndOfFrame }

		// Resumes every coroutine whose wait ends in this phase of the frame.
		internal static void Run(Phase phase)
		{
			foreach (var co in s_All.ToArray())
			{
				if (co.m_Done)
					continue;
				var owner = co.m_Owner;
				if (owner == null || owner.m_Destroyed || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
					continue;
				if (Ready(co, phase))
					Advance(co);
			}
			s_All.RemoveAll(c => c.m_Done);
		}

		static bool Ready(Coroutine co, Phase phase)
		{
			var w = co.m_Wait;
			if (w is WaitForEndOfFrame)
				return phase == Phase.EndOfFrame;
			if (w is WaitForFixedUpdate)
				return phase == Phase.FixedUpdate && co.m_WaitFrame < Time.frameCount;
			if (phase != Phase.Update || co.m_WaitFrame >= Time.frameCount)
				return false;
			if (w == null)
				return true;
			if (w is WaitForSeconds)
				return Time.time >= co.m_WaitUntil - 1e-5f;
			if (w is Coroutine)
				return ((Coroutine)w).m_Done;
			if (w is AsyncOperation)
				return ((AsyncOperation)w).isDone;
			if (w is CustomYieldInstruction)
				return !((CustomYieldInstruction)w).keepWaiting;
			return true;
		}

		internal static void Clear()
		{
			foreach (var co in s_All.ToArray())
				Stop(co);
			s_All.Clear();
		}
	}
}
