// Stand-in for UnityEngine: GameObject (components, activity, lookup, messages).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public partial class GameObject : Object
	{
		internal readonly List<Component> mComponents = new List<Component>();
		internal bool mActiveSelf = true;
		internal bool mKeepOnLoad;
		internal bool mPrefab;
		Transform mTransform;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			mTransform = new Transform();
			mTransform.mGameObject = this;
			mComponents.Add(mTransform);
			Engine.Register(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components)
				AddComponent(t);
		}

		public Transform transform { get { return mTransform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted as a tag, whereas Unity throws when a tag is set that is not
		/// defined in its tag manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf { get { return mActiveSelf; } }

		public bool activeInHierarchy
		{
			get { return mActiveSelf && (mTransform.mParent == null || mTransform.mParent.mGameObject.activeInHierarchy); }
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public void SetActive(bool value)
		{
			if (mActiveSelf == value)
				return;
			mActiveSelf = value;
			Engine.Sync(this);
		}

		/// <summary>
		/// This is a plain string comparison, whereas Unity reports an error when the tag compared
		/// against is not defined.
		/// </summary>
		public bool CompareTag(string t) { return tag == t; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.m_Type0) == null)
					AddComponent(req.m_Type0);
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.mGameObject = this;
			mComponents.Add(c);
			Engine.Register(c);
			Engine.Sync(this);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in mComponents)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in mComponents)
				if (c is T)
					return (T)(object)c;
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in mComponents)
				if (c is T)
					found.Add((T)(object)c);
			return found.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			CollectInChildren(this, includeInactive, found);
			return found.ToArray();
		}

		static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !go.activeInHierarchy)
				return;
			foreach (Component c in go.mComponents)
				if (c is T)
					found.Add((T)(object)c);
			foreach (Transform child in go.mTransform.mChildren.ToArray())
				CollectInChildren(child.mGameObject, includeInactive, found);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = mTransform; t != null; t = t.mParent)
			{
				T c = t.mGameObject.GetComponent<T>();
				if (c != null && t.mGameObject.activeInHierarchy)
					return c;
			}
			return default(T);
		}

		public static GameObject Find(string name)
		{
			string[] path = name.TrimStart('/').Split('/');
			foreach (GameObject go in Engine.AllGameObjects)
			{
				if (go.name != path[0] || !go.activeInHierarchy || (name.StartsWith("/") && go.mTransform.mParent != null))
					continue;
				Transform t = path.Length > 1 ? go.mTransform.Find(string.Join("/", path, 1, path.Length - 1)) : go.mTransform;
				if (t != null && t.gameObject.activeInHierarchy)
					return t.gameObject;
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// An undefined tag simply finds nothing here, whereas Unity throws an exception for
			// it.
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Engine.AllGameObjects)
				if (go.tag == tag && go.activeInHierarchy)
					found.Add(go);
			return found.ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			// The object's own activity is not checked here, whereas Unity sends no message to an
			// inactive object.
			if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (GameObject go in Engine.Hierarchy(this))
				if (go.activeInHierarchy)
					received |= go.Deliver(methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		bool Deliver(string methodName, object value)
		{
			bool received = false;
			foreach (Component c in mComponents.ToArray())
			{
				MethodInfo m = Engine.FindMethod(c.GetType(), methodName, true);
				if (!(c is MonoBehaviour) || m == null || c.mDestroyed)
					continue;
				received = true;
				Engine.Call(c, m, m.GetParameters().Length == 1 ? new object[] { value } : null);
			}
			return received;
		}
	}
}
