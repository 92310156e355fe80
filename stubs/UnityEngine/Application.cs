// Stand-in for UnityEngine: Application (scenes are builders registered by name; LoadLevel switches at the end of the frame).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		static readonly List<string> msSceneNames = new List<string>();
		static readonly Dictionary<string, Action> msScenes = new Dictionary<string, Action>();
		internal static string msPendingLevel;

		// Stand-in only: the builder that creates the scene's objects when the level of that name loads.
		public static void RegisterScene(string name, Action build)
		{
			if (!msScenes.ContainsKey(name))
				msSceneNames.Add(name);
			msScenes[name] = build;
		}

		public static string loadedLevelName { get; private set; } = "";
		public static int loadedLevel { get { return msSceneNames.IndexOf(loadedLevelName); } }
		/// <summary>
		/// These are fixed values, whereas Unity reports isEditor true in the editor and isPlaying
		/// false there outside play mode.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }

		public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Assets"); } }

		public static string persistentDataPath
		{
			get
			{
				// The path comes from an environment variable or a folder under the user's home,
				// not from Unity's per-company, per-product location.
				string path = Environment.GetEnvironmentVariable("RALRAFEN_DATA");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".ralrafen");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void LoadLevel(string name)
		{
			if (msScenes.ContainsKey(name))
				msPendingLevel = name;
			else
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
		}

		public static void LoadLevel(int index) { LoadLevel(msSceneNames[index]); }

		public static void Quit() { Engine.QuitRequested = true; }

		internal static void BuildPendingLevel()
		{
			string name = msPendingLevel;
			msPendingLevel = null;
			loadedLevelName = name;
			msScenes[name]();
		}

		internal static void Reset()
		{
			msPendingLevel = null;
			loadedLevelName = "";
		}
	}
}
