// Stand-in for Parse: ParseObject. The backend is not rebuilt: saved objects are kept in one local JSON file,
// <Application.persistentDataPath>/parse.json, shaped { "ClassName": [ { "objectId": "...", field: value, ... } ] },
// so they last between runs. Subclasses are registered with RegisterSubclass and named by [ParseClassName].
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Parse
{
	public class ParseObject
	{
		static readonly Dictionary<Type, string> msClassNames = new Dictionary<Type, string>();
		static readonly object msLock = new object();

		internal JObject mData = new JObject();

		public static void RegisterSubclass<T>() where T : ParseObject, new()
		{
			lock (msLock)
			{
				msClassNames[typeof(T)] = typeof(T).GetCustomAttribute<ParseClassNameAttribute>().ClassName;
			}
		}

		internal static string ClassNameOf(Type type)
		{
			lock (msLock)
			{
				return msClassNames[type];
			}
		}

		protected T GetProperty<T>(string propertyName)
		{
			JToken value = mData[FieldName(propertyName)];
			return value == null || value.Type == JTokenType.Null ? default(T) : value.ToObject<T>();
		}

		protected void SetProperty<T>(T value, string propertyName)
		{
			mData[FieldName(propertyName)] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
		}

		string FieldName(string propertyName)
		{
			PropertyInfo pi = GetType().GetProperty(propertyName);
			ParseFieldNameAttribute attr = pi != null ? pi.GetCustomAttribute<ParseFieldNameAttribute>() : null;
			return attr != null ? attr.FieldName : propertyName;
		}

		public Task SaveAsync()
		{
			string className = ClassNameOf(GetType());
			lock (msLock)
			{
				if (mData["objectId"] == null)
				{
					// The id is made locally on first save, whereas in Parse the server assigns
					// it.
					mData["objectId"] = Guid.NewGuid().ToString("N").Substring(0, 10);
				}
				JObject store = LoadStore();
				JArray list = store[className] as JArray;
				if (list == null)
				{
					store[className] = list = new JArray();
				}
				foreach (JToken old in list)
				{
					if ((string)old["objectId"] == (string)mData["objectId"])
					{
						old.Remove();
						break;
					}
				}
				list.Add(mData.DeepClone());
				Directory.CreateDirectory(UnityEngine.Application.persistentDataPath);
				File.WriteAllText(StorePath(), store.ToString());
			}
			// The file is written before this returns an already completed task, whereas the Parse
			// SDK's task completes only after the server replies.
			return Task.CompletedTask;
		}

		internal static JObject LoadStore()
		{
			lock (msLock)
			{
				return File.Exists(StorePath()) ? JObject.Parse(File.ReadAllText(StorePath())) : new JObject();
			}
		}

		static string StorePath()
		{
			return Path.Combine(UnityEngine.Application.persistentDataPath, "parse.json");
		}
	}
}
