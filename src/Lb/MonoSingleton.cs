using UnityEngine;

// A MonoBehaviour of which one instance is registered: Instance is the one set in its Awake, never made on demand.
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
	static T msInstance;

	public static T Instance
	{
		get { return msInstance; }
	}

	public virtual void Awake()
	{
		msInstance = (T)this;
	}
}
