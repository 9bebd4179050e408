// Stands in for Unity's yield instructions: YieldInstruction, WaitForSeconds, WaitForEndOfFrame,
// Coroutine, CustomYieldInstruction, AsyncOperation and ResourceRequest (done on the next frame).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
		/// <summary>Checked when yielded and each frame after; false lets the coroutine go on.
		/// Stand-in yield instructions elsewhere override it.</summary>
		internal virtual bool KeepWaiting() { return false; }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>A running routine: a stack of nested IEnumerators owned by a behaviour.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_owner;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal object m_wait;
		internal int m_frame;
		internal float m_due;
		internal bool m_done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_owner = owner; m_stack.Push(routine); }

		internal override bool KeepWaiting() { return !m_done; }

		/// <summary>Whether the thing it waits on lets it resume in this frame's coroutine pass.</summary>
		internal bool Due()
		{
			if (m_wait is WaitForEndOfFrame) return false;
			if (m_wait is WaitForSeconds) return Time.time >= m_due - 1e-4f;
			if (m_wait is YieldInstruction) return !((YieldInstruction)m_wait).KeepWaiting();
			return true;
		}
	}

	public abstract class CustomYieldInstruction : YieldInstruction, IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
		internal override bool KeepWaiting() { return keepWaiting; }
	}

	public class AsyncOperation : YieldInstruction
	{
		readonly int m_frame = Time.frameCount;
		public bool isDone { get { return Time.frameCount > m_frame; } }
		internal override bool KeepWaiting() { return !isDone; }
	}

	public class ResourceRequest : AsyncOperation
	{
		readonly Object m_asset;
		internal ResourceRequest(Object asset) { m_asset = asset; }
		public Object asset { get { return m_asset; } }
	}
}
