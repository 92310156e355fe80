using System;

// A result that arrives later: Ready callbacks run once it has succeeded or failed (at once if it already has).
public interface IAsyncToken<T>
{
	bool IsReady { get; }
	T Value { get; }
	void Ready(Action<IAsyncToken<T>> callback);
}
