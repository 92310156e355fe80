using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

// Reads data files by uri: "{TuningData}" is the Assets/Resources/TuningData folder. A string is the raw text, any other type is read as JSON.
public class DataManager
{
	protected DataManager(MonoBehaviour coroutineContainer)
	{
		UnityMainThreadRunner.Create();
	}

	public static string TuningDataPath
	{
		get { return Application.dataPath + "/Resources/TuningData"; }
	}

	public IAsyncToken<T> Get<T>(string uri)
	{
		AsyncToken<T> token = new AsyncToken<T>();
		string path = uri.Replace("{TuningData}", TuningDataPath);
		T value;
		try
		{
			string text = File.ReadAllText(path);
			value = typeof(T) == typeof(string) ? (T)(object)text : JsonConvert.DeserializeObject<T>(text);
		}
		catch (Exception e)
		{
			Debug.LogError("DataManager: cannot read " + path + ": " + e.Message);
			token.Fail(e);
			return token;
		}
		token.Succeed(value);
		return token;
	}
}
