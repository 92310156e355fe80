// Stand-in for UnityEngine: Resources (files under Application.dataPath + "/Resources/") and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] mBytes;

		public TextAsset(byte[] bytes) { mBytes = bytes; }

		public byte[] bytes { get { return mBytes; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(mBytes); } }
	}

	public static class Resources
	{
		static readonly Dictionary<Type, Func<string, string, Object>> msLoaders = new Dictionary<Type, Func<string, string, Object>>();

		// Stand-in only: how other stand-ins (audio clips...) load their type; arguments are the resource path and the file found (or null).
		public static void AddLoader(Type type, Func<string, string, Object> load) { msLoaders[type] = load; }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type type)
		{
			string file = FindFile(path);
			Object result = null;
			if (msLoaders.ContainsKey(type))
				result = msLoaders[type](path, file);
			else if (file != null && type.IsAssignableFrom(typeof(TextAsset)))
				result = new TextAsset(File.ReadAllBytes(file));
			if (result != null)
				result.name = Path.GetFileName(path);
			return result;
		}

		/// <summary>
		/// Does nothing here; Unity unloads the asset's data from memory.
		/// </summary>
		public static void UnloadAsset(Object asset) { }

		static string FindFile(string path)
		{
			string full = Path.Combine(Application.dataPath, "Resources", path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir))
				return null;
			foreach (string f in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
				if (Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full))
					return f;
			return File.Exists(full) ? full : null;
		}
	}
}
