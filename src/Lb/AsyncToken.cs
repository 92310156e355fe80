using System;
using System.Collections.Generic;

// Settled once, from any thread, by Succeed or Fail; a failed token is ready with the default Value.
public class AsyncToken<T> : IAsyncToken<T>
{
	private readonly object mLock = new object();
	private List<Action<IAsyncToken<T>>> mCallbacks = new List<Action<IAsyncToken<T>>>();

	public bool IsReady { get; private set; }
	public T Value { get; private set; }

	public void Ready(Action<IAsyncToken<T>> callback)
	{
		lock (mLock)
		{
			if (!IsReady)
			{
				mCallbacks.Add(callback);
				return;
			}
		}
		callback(this);
	}

	public void Succeed(T value)
	{
		Settle(value);
	}

	public void Fail(Exception e)
	{
		Settle(default(T));
	}

	private void Settle(T value)
	{
		List<Action<IAsyncToken<T>>> callbacks;
		lock (mLock)
		{
			Value = value;
			IsReady = true;
			callbacks = mCallbacks;
			mCallbacks = new List<Action<IAsyncToken<T>>>();
		}
		foreach (Action<IAsyncToken<T>> callback in callbacks)
		{
			callback(this);
		}
	}
}
