/*
 * Drives the game from standard input. Main registers the scenes, loads "Boot", then reads one
 * command per line until "quit", end of input or an engine quit request. Command picks an action
 * by its first word and its word count. Every action moves time forward only through Frames, which
 * steps the engine and compares each new View against msShown to print what appeared, changed or
 * vanished. A bad key name or number throws ArgumentException or FormatException, which Main
 * prints before reading on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

// Does Unity's part: runs frames, loads "Boot", turns typed commands into input and prints the text view.
public static class Program
{
	/// <summary>
	/// The view as last printed. It starts empty, so on the first frame every line prints with "+".
	/// </summary>
	static List<string> msShown = new List<string>();

	public static int Main()
	{
		Scenes.Register();
		Application.LoadLevel("Boot");
		string line;
		// QuitRequested is tested before reading, so no further line is consumed once the engine
		// asks to quit.
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			try
			{
				Command(words);
			}
			catch (Exception e) when (e is ArgumentException || e is FormatException)
			{
				Console.WriteLine(e.Message);
			}
		}
		Engine.Shutdown();
		return 0;
	}

	static void Command(string[] words)
	{
		// Rejoins the rest so names with spaces work: "click Play Button" becomes two words and
		// matches "click/2".
		if (words[0] == "click" && words.Length > 1)
			words = new[] { "click", string.Join(" ", words.Skip(1)) };
		// The key joins the word and its count, e.g. "hold Space 0.5" gives "hold/3". A wrong
		// count falls through to the help text.
		switch (words[0] + "/" + words.Length)
		{
			case "wait/2": Frames(Seconds(words[1])); break;
			case "hold/3": Input.SetKey(Key(words[1]), true); Frames(Seconds(words[2])); Input.SetKey(Key(words[1]), false); break;
			// The key is down for exactly one frame, and its release gets a frame of its own.
			case "press/2": Input.SetKey(Key(words[1]), true); Frames(1); Input.SetKey(Key(words[1]), false); Frames(1); break;
			case "click/2": Click(words[1]); break;
			case "look/1": Console.WriteLine(string.Join("\n", View())); Console.Write(TextView.Describe()); break;
			default: Console.WriteLine("? commands: wait S, hold KEY S, press KEY, click NAME, look, quit"); break;
		}
	}

	/// <summary>
	/// Counts frames at 60 per second: "0.25" gives 15 and "0.01" gives 1. Invariant culture makes
	/// "." the decimal point whatever the locale.
	/// </summary>
	static int Seconds(string s) { return Mathf.RoundToInt(float.Parse(s, CultureInfo.InvariantCulture) * 60f); }

	static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }

	static void Click(string name)
	{
		// Takes the first active object with exactly this name; inactive ones are passed over.
		GameObject go = Engine.AllGameObjects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		if (go == null)
			Console.WriteLine("no active object " + name);
		else if (go.collider != null && !go.collider.enabled)
			Console.WriteLine(name + " is disabled");
		else
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		// One frame runs even when the click fails, so effects of the message show up in the diff.
		Frames(1);
	}

	// Runs frames; what changes in the text view meanwhile is printed with its time.
	static void Frames(int count)
	{
		for (int i = 0; i < count && !Engine.QuitRequested; i++)
		{
			Engine.Step();
			List<string> view = View();
			List<string> came = view.Except(msShown).ToList();
			// A changed object yields an old line gone and a new line come under the same Name.
			// Its gone line is not printed here; the new one prints below with "~" instead of "+".
			foreach (string gone in msShown.Except(view).Where(g => !came.Any(c => Name(c) == Name(g))))
				Console.WriteLine("{0,6:F2}s - {1}", Time.time, gone.Trim());
			foreach (string line in came)
				Console.WriteLine("{0,6:F2}s {1} {2}", Time.time, msShown.Any(g => Name(g) == Name(line)) ? "~" : "+", line.Trim());
			msShown = view;
		}
	}

	/// <summary>
	/// Name keeps the indent, so equal names at different depths count as different objects.
	/// </summary>
	static string Name(string line) { return line.Split(" [")[0]; }

	// The text view (one line an object, details in brackets): the loaded level and the active objects, indented by hierarchy.
	static List<string> View()
	{
		List<string> lines = new List<string> { "level [" + Application.loadedLevelName + "]" };
		// Only roots are started here; Describe recurses into children.
		foreach (GameObject go in Engine.AllGameObjects.Where(g => g.transform.parent == null))
			Describe(go, "  ", lines);
		return lines;
	}

	static void Describe(GameObject go, string indent, List<string> lines)
	{
		// An inactive object's children are not visited, so its whole subtree is left out.
		if (!go.activeInHierarchy)
			return;
		string text = indent + go.name;
		// Each enabled renderer with a material adds one bracket per named colour, one decimal per
		// channel.
		foreach (Renderer r in go.GetComponents<Renderer>().Where(r => r.enabled && r.sharedMaterial != null))
			foreach (KeyValuePair<string, Color> c in r.sharedMaterial.Colors)
				text += string.Format(CultureInfo.InvariantCulture, " [{0} {1:F1},{2:F1},{3:F1},{4:F1}]", c.Key, c.Value.r, c.Value.g, c.Value.b, c.Value.a);
		lines.Add(text);
		foreach (Transform child in go.transform)
			Describe(child.gameObject, indent + "  ", lines);
	}
}
