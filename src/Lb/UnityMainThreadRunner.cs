using System;
using System.Collections.Concurrent;
using UnityEngine;

// Run queues an action from any thread; the runner object, made once on the main thread by Create, runs the queue each Update.
public class UnityMainThreadRunner : MonoBehaviour
{
	private static readonly ConcurrentQueue<Action> msQueue = new ConcurrentQueue<Action>();
	private static UnityMainThreadRunner msInstance;

	public static void Run(Action action)
	{
		msQueue.Enqueue(action);
	}

	public static void Create()
	{
		if (msInstance == null)
		{
			GameObject go = new GameObject("UnityMainThreadRunner");
			DontDestroyOnLoad(go);
			msInstance = go.AddComponent<UnityMainThreadRunner>();
		}
	}

	void Update()
	{
		Action action;
		while (msQueue.TryDequeue(out action))
		{
			action();
		}
	}
}
