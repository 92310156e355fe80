// Stand-in for UnityEngine: MonoBehaviour and coroutines (yield null or any other value = next frame).
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float mSeconds;

		public WaitForSeconds(float seconds) { mSeconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator mRoutine;
		internal MonoBehaviour mOwner;
		internal string mMethodName;
		internal bool mDone;
		internal int mWaitFrame;
		internal float mWaitUntil;
		internal bool mWaitEnd;
		internal Coroutine mWaitOn;
		internal readonly List<Coroutine> mWaiters = new List<Coroutine>();
	}

	public partial class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName, true);
			IEnumerator routine = m == null ? null : m.Invoke(this, m.GetParameters().Length == 1 ? new object[] { value } : null) as IEnumerator;
			if (routine == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Engine.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(c => ReferenceEquals(c, routine)); }
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(c => c.mRoutine == routine); }
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(c => ReferenceEquals(c.mOwner, this) && c.mMethodName == methodName); }
		public void StopAllCoroutines() { Engine.StopCoroutines(c => ReferenceEquals(c.mOwner, this)); }

		public static void print(object message) { Debug.Log(message); }
	}
}
