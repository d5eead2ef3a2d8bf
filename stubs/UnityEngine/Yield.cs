// Part of the stand-in for the Unity engine (UnityEngine.dll): what a coroutine can yield (WaitForSeconds,
// WaitForEndOfFrame, Coroutine, AsyncOperation); Engine.cs resumes the coroutine when the wait is over.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>A running coroutine: a stack of enumerators (a yielded IEnumerator runs nested) and what it
	/// waits for.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal string m_MethodName;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Current;
		internal int m_YieldFrame;
		internal float m_WaitUntil;
		internal bool m_Done;

		internal Coroutine()
		{
		}
	}

	/// <summary>An operation that the stand-in finishes at once (or when its task is done).</summary>
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone = true;
	}
}
