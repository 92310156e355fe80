// Stand-in for UnityEngine: Object (name, Instantiate as a deep copy, Destroy, and the destroyed-equals-null rule).
using System;

namespace UnityEngine
{
	public partial class Object
	{
		string mName = "";
		internal bool mDestroyed;

		public string name { get { return GetName(); } set { SetName(value); } }

		internal virtual string GetName() { return mName; }
		internal virtual void SetName(string value) { mName = value; }

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Instantiate(original, position, rotation);
		}

		// A copy of an object outside any hierarchy (Material, TextAsset, ...).
		internal virtual Object CloneAsset()
		{
			Object copy = (Object)MemberwiseClone();
			copy.mName = mName + "(Clone)";
			return copy;
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!ReferenceEquals(obj, null)) Engine.QueueDestroy(obj, Time.time + t); }
		public static void DestroyImmediate(Object obj) { if (!ReferenceEquals(obj, null)) Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go != null)
				go.mKeepOnLoad = true;
		}

		// The components of type T on active scene objects.
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			System.Collections.Generic.List<T> found = new System.Collections.Generic.List<T>();
			foreach (GameObject go in Engine.AllGameObjects)
				if (go.activeInHierarchy)
					found.AddRange(go.GetComponents<T>());
			return found.ToArray();
		}

		/// <summary>
		/// Identity hash codes can repeat between objects, unlike Unity's instance IDs, which are
		/// unique among loaded objects.
		/// </summary>
		public int GetInstanceID() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.mDestroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override bool Equals(object other) { return this == (other as Object) && (other == null || other is Object); }
		public override int GetHashCode() { return GetInstanceID(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
	}
}
