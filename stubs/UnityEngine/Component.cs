// Stand-in for UnityEngine: Component and Behaviour.
using System;

namespace UnityEngine
{
	public partial class Component : Object
	{
		internal GameObject mGameObject;
		internal bool mAwoken;
		internal bool mOnEnabled;
		internal bool mStarted;
		internal bool mStartQueued;

		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject.transform; } }
		public string tag { get { return mGameObject.tag; } set { mGameObject.tag = value; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		internal override string GetName() { return mGameObject.name; }
		internal override void SetName(string value) { mGameObject.name = value; }
		internal virtual bool IsEnabled { get { return true; } }

		public bool CompareTag(string t) { return mGameObject.tag == t; }
		public Component GetComponent(Type type) { return mGameObject.GetComponent(type); }
		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return mGameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return mGameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return mGameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return mGameObject.GetComponentInParent<T>(); }

		public void SendMessage(string methodName) { mGameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { mGameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { mGameObject.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { mGameObject.SendMessage(methodName, options); }
		public void BroadcastMessage(string methodName) { mGameObject.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object value) { mGameObject.BroadcastMessage(methodName, value); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { mGameObject.BroadcastMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { mGameObject.BroadcastMessage(methodName, options); }
	}

	public partial class Behaviour : Component
	{
		internal bool mEnabled = true;

		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value)
					return;
				mEnabled = value;
				Engine.Sync(mGameObject);
			}
		}

		public bool isActiveAndEnabled { get { return mEnabled && mGameObject.activeInHierarchy; } }

		internal override bool IsEnabled { get { return mEnabled; } }
	}
}
