// Stand-in for UnityEngine: Animator (Mecanim). Parameters are kept and read back by hash. The controller's state
// graph is not rebuilt, so the animator stays in its controller's entry state and is never in a transition.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		public bool applyRootMotion;
		public bool animatePhysics;

		readonly Dictionary<int, object> mParams = new Dictionary<int, object>();

		// FNV-1a of the name: the same number in every run.
		public static int StringToHash(string name)
		{
			uint hash = 2166136261;
			foreach (char c in name ?? "")
			{
				hash = (hash ^ c) * 16777619;
			}
			return (int)hash;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			string state = runtimeAnimatorController != null ? runtimeAnimatorController.entryState : "";
			return new AnimatorStateInfo(StringToHash(state), true);
		}

		public bool IsInTransition(int layerIndex)
		{
			return false;
		}

		public int GetInteger(int id)
		{
			return Get<int>(id);
		}

		public float GetFloat(int id)
		{
			return Get<float>(id);
		}

		public bool GetBool(int id)
		{
			return Get<bool>(id);
		}

		public void SetInteger(int id, int value)
		{
			mParams[id] = value;
		}

		public void SetFloat(int id, float value)
		{
			mParams[id] = value;
		}

		public void SetBool(int id, bool value)
		{
			mParams[id] = value;
		}

		T Get<T>(int id)
		{
			object value;
			return mParams.TryGetValue(id, out value) ? (T)value : default(T);
		}
	}
}
