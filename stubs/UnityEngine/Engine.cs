// Stand-in for UnityEngine: the engine's frame loop and object lifecycle (stand-in only API: Engine.Reset, Step, Run...).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> msObjects = new List<GameObject>();
		static readonly List<Component> msComponents = new List<Component>();
		static readonly List<Component> msStarts = new List<Component>();
		static readonly List<Coroutine> msCoroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> msDestroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> msMethods = new Dictionary<string, MethodInfo>();
		static List<GameObject> msDeferred;

		public static bool QuitRequested { get; internal set; }

		// Every live scene object (not prefabs), in creation order.
		public static IEnumerable<GameObject> AllGameObjects
		{
			get
			{
				foreach (GameObject go in msObjects.ToArray())
					if (!go.mDestroyed && !go.mPrefab)
						yield return go;
			}
		}

		// Destroys everything without callbacks and sets time, input and the level back to the start.
		public static void Reset()
		{
			foreach (GameObject go in msObjects)
				MarkDestroyed(go);
			msObjects.Clear();
			msComponents.Clear();
			msStarts.Clear();
			msCoroutines.Clear();
			msDestroys.Clear();
			msDeferred = null;
			QuitRequested = false;
			Time.Reset();
			Input.Reset();
			Application.Reset();
			Random.seed = 0;
		}

		// One frame in Unity's order.
		public static void Step()
		{
			Time.Advance();
			Input.NextFrame();
			foreach (Component c in msStarts.ToArray())
			{
				msStarts.Remove(c);
				c.mStartQueued = false;
				if (!c.mStarted && Live(c))
				{
					c.mStarted = true;
					IEnumerator routine = Call(c, FindMethod(c.GetType(), "Start", false), null) as IEnumerator;
					if (routine != null && c is MonoBehaviour)
						StartCoroutine((MonoBehaviour)c, routine, null);
				}
			}
			// FixedUpdate runs exactly once per frame, whereas Unity runs it zero or more times
			// per frame to keep its fixed timestep.
			CallAll("FixedUpdate");
			CallAll("Update");
			RunCoroutines(false);
			CallAll("LateUpdate");
			RunCoroutines(true);
			foreach (KeyValuePair<Object, float> d in msDestroys.ToArray())
				if (d.Value <= Time.time)
				{
					msDestroys.Remove(d);
					DestroyNow(d.Key);
				}
			if (Application.msPendingLevel != null)
				LoadPendingLevel();
			msObjects.RemoveAll(go => go.mDestroyed);
			msComponents.RemoveAll(c => c.mDestroyed);
		}

		// Runs frames for the given game time (stops early when the application quits).
		public static void Run(float seconds)
		{
			int frames = Mathf.RoundToInt(seconds / Time.Step);
			for (int i = 0; i < frames && !QuitRequested; i++)
				Step();
		}

		// Sends OnApplicationQuit to every live component (the host calls it when it ends).
		public static void Shutdown()
		{
			// Only OnApplicationQuit is sent, whereas Unity, on quitting, follows it with
			// OnDisable and OnDestroy on the scene's objects.
			foreach (Component c in msComponents.ToArray())
				if (!c.mDestroyed && !c.mGameObject.mPrefab)
					Call(c, FindMethod(c.GetType(), "OnApplicationQuit", false), null);
		}

		// Turns a hierarchy into a prefab: kept out of the scene (no callbacks, not found), survives level loads, copied by Instantiate.
		public static GameObject MakePrefab(GameObject root)
		{
			foreach (GameObject go in Hierarchy(root))
				go.mPrefab = true;
			return root;
		}

		internal static void Register(GameObject go) { msObjects.Add(go); }

		internal static void Register(Component c)
		{
			msComponents.Add(c);
		}

		internal static IEnumerable<GameObject> Hierarchy(GameObject root)
		{
			yield return root;
			foreach (Transform child in root.transform.mChildren.ToArray())
				foreach (GameObject go in Hierarchy(child.mGameObject))
					yield return go;
		}

		static bool Live(Component c)
		{
			return !c.mDestroyed && !c.mGameObject.mPrefab && c.IsEnabled && c.mGameObject.activeInHierarchy;
		}

		// Brings the components of a hierarchy in line with its activity: Awake, OnEnable (queueing Start) or OnDisable.
		internal static void Sync(GameObject root)
		{
			if (root.mPrefab || root.mDestroyed)
				return;
			if (msDeferred != null)
			{
				msDeferred.Add(root);
				return;
			}
			bool active = root.activeInHierarchy;
			foreach (Component c in root.mComponents.ToArray())
			{
				if (active && !c.mAwoken && !c.mDestroyed)
				{
					c.mAwoken = true;
					Call(c, FindMethod(c.GetType(), "Awake", false), null);
				}
				if (c.mDestroyed)
					continue;
				if (active && c.IsEnabled && root.activeInHierarchy)
				{
					if (!c.mOnEnabled)
					{
						c.mOnEnabled = true;
						Call(c, FindMethod(c.GetType(), "OnEnable", false), null);
					}
					if (!c.mStarted && !c.mStartQueued)
					{
						c.mStartQueued = true;
						msStarts.Add(c);
					}
				}
				else
				{
					if (!root.activeInHierarchy)
						StopCoroutines(co => ReferenceEquals(co.mOwner, c));
					if (c.mOnEnabled)
					{
						c.mOnEnabled = false;
						Call(c, FindMethod(c.GetType(), "OnDisable", false), null);
					}
				}
			}
			foreach (Transform child in root.transform.mChildren.ToArray())
				Sync(child.mGameObject);
		}

		static void CallAll(string method)
		{
			// Components are called in the order they were registered; Unity sets no order between
			// scripts except through Script Execution Order settings, which nothing here reads.
			foreach (Component c in msComponents.ToArray())
			{
				MethodInfo m = FindMethod(c.GetType(), method, false);
				if (m != null && c.mStarted && Live(c))
					Call(c, m, null);
			}
		}

		// A method of that name on the type or its bases, whatever its access (messages may take one argument).
		internal static MethodInfo FindMethod(Type type, string name, bool oneArgument)
		{
			string key = type.FullName + ":" + name + (oneArgument ? "(1)" : "");
			MethodInfo found;
			if (msMethods.TryGetValue(key, out found))
				return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && (m.GetParameters().Length == 0 || (oneArgument && m.GetParameters().Length == 1)))
						found = m;
			msMethods[key] = found;
			return found;
		}

		// Calls a callback as Unity does: an exception is logged and the frame goes on.
		internal static object Call(Component c, MethodInfo m, object[] args)
		{
			if (m == null)
				return null;
			try
			{
				return m.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.mGameObject.activeInHierarchy || owner.mDestroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { mRoutine = routine, mOwner = owner, mMethodName = methodName };
			msCoroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			bool more;
			try
			{
				more = co.mRoutine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (co.mDone)
				return;
			if (!more)
			{
				Finish(co);
				return;
			}
			// Only WaitForSeconds, WaitForEndOfFrame and an unfinished Coroutine are waited on;
			// any other yielded value, an AsyncOperation included, resumes the next frame, whereas
			// Unity would wait for such an operation to finish.
			object y = co.mRoutine.Current;
			co.mWaitFrame = Time.frameCount;
			co.mWaitUntil = y is WaitForSeconds ? Time.time + ((WaitForSeconds)y).mSeconds : -1f;
			co.mWaitEnd = y is WaitForEndOfFrame;
			co.mWaitOn = y is Coroutine && !((Coroutine)y).mDone ? (Coroutine)y : null;
			if (co.mWaitOn != null)
				co.mWaitOn.mWaiters.Add(co);
		}

		static void Finish(Coroutine co)
		{
			co.mDone = true;
			msCoroutines.Remove(co);
			foreach (Coroutine waiter in co.mWaiters.ToArray())
			{
				waiter.mWaitOn = null;
				if (!waiter.mDone)
					Advance(waiter);
			}
		}

		internal static void StopCoroutines(Predicate<Coroutine> match)
		{
			foreach (Coroutine co in msCoroutines.ToArray())
				if (match(co))
				{
					co.mDone = true;
					msCoroutines.Remove(co);
					foreach (Coroutine waiter in co.mWaiters)
						waiter.mWaitOn = null;
				}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in msCoroutines.ToArray())
			{
				if (co.mDone || co.mWaitOn != null || co.mWaitEnd != endOfFrame)
					continue;
				if (endOfFrame || (co.mWaitFrame < Time.frameCount && Time.time >= co.mWaitUntil))
					Advance(co);
			}
		}

		internal static void QueueDestroy(Object obj, float when) { msDestroys.Add(new KeyValuePair<Object, float>(obj, when)); }

		// Destroys at once: OnDisable, then OnDestroy on everything of a hierarchy (or the one component).
		internal static void DestroyNow(Object obj)
		{
			if (obj.mDestroyed)
				return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go == null && comp == null)
			{
				obj.mDestroyed = true;
				return;
			}
			List<Component> doomed = new List<Component>();
			if (go != null)
				foreach (GameObject g in Hierarchy(go))
					doomed.AddRange(g.mComponents);
			else if (comp is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed.");
				return;
			}
			else
				doomed.Add(comp);
			foreach (Component c in doomed)
				if (c.mOnEnabled)
				{
					c.mOnEnabled = false;
					Call(c, FindMethod(c.GetType(), "OnDisable", false), null);
				}
			foreach (Component c in doomed)
				if (c.mAwoken)
					Call(c, FindMethod(c.GetType(), "OnDestroy", false), null);
			foreach (Component c in doomed)
			{
				c.mDestroyed = true;
				StopCoroutines(co => ReferenceEquals(co.mOwner, c));
			}
			if (go != null)
			{
				if (go.transform.mParent != null)
					go.transform.mParent.mChildren.Remove(go.transform);
				MarkDestroyed(go);
			}
			else
				comp.mGameObject.mComponents.Remove(comp);
		}

		static void MarkDestroyed(GameObject root)
		{
			foreach (GameObject g in Hierarchy(root))
			{
				g.mDestroyed = true;
				foreach (Component c in g.mComponents)
					c.mDestroyed = true;
			}
		}

		// The end-of-frame level switch: everything not kept is destroyed, then the scene's builder runs; its objects wake once it is built.
		static void LoadPendingLevel()
		{
			foreach (GameObject go in msObjects.ToArray())
				if (!go.mDestroyed && !go.mPrefab && !go.mKeepOnLoad && go.transform.mParent == null)
					DestroyNow(go);
			msDeferred = new List<GameObject>();
			try
			{
				Application.BuildPendingLevel();
			}
			finally
			{
				List<GameObject> built = msDeferred;
				msDeferred = null;
				foreach (GameObject go in built)
					Sync(go);
			}
		}
	}
}
