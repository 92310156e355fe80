// Stand-in for NGUI's rendering: the text view that the host's "look" prints. It lists the labels of active objects
// with their text; draws each active UIGrid's board one character a cell, from the visible sprites of the board's
// panel and of the panels drawn over it (not those holding it), placed by their position in the grid's cells (the
// highest depth wins), with a legend; and lists the audio playing.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class TextView
{
	const string mcChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

	public static string Describe()
	{
		StringBuilder sb = new StringBuilder();
		foreach (UILabel label in Object.FindObjectsOfType<UILabel>())
		{
			if (label.enabled && !string.IsNullOrEmpty(label.text))
			{
				sb.AppendLine("label " + label.name + ": " + label.text.Replace("\n", " | "));
			}
		}
		foreach (UIGrid grid in Object.FindObjectsOfType<UIGrid>())
		{
			DrawBoard(grid, sb);
		}
		List<string> audio = new List<string>();
		foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>())
		{
			if (source.enabled && source.isPlaying)
			{
				audio.Add(source.clip.name + (source.loop ? " (loop)" : "") + (source.volume > 0f ? "" : " (silent)"));
			}
		}
		sb.AppendLine("audio: " + (audio.Count > 0 ? string.Join(", ", audio) : "none"));
		return sb.ToString();
	}

	static void DrawBoard(UIGrid grid, StringBuilder sb)
	{
		int count = grid.transform.childCount;
		int cols = grid.maxPerLine > 0 ? grid.maxPerLine : count;
		int rows = cols > 0 ? (count + cols - 1) / cols : 0;
		UISprite[,] cells = new UISprite[cols, rows];
		UIPanel panel = NGUITools.FindInParents<UIPanel>(grid.gameObject);
		foreach (UISprite sprite in Object.FindObjectsOfType<UISprite>())
		{
			UIPanel own = NGUITools.FindInParents<UIPanel>(sprite.gameObject);
			if (own == null || (own != panel && grid.transform.IsChildOf(own.transform)) || !sprite.enabled || sprite.alpha <= 0f || string.IsNullOrEmpty(sprite.spriteName) || Mathf.Abs(sprite.transform.localScale.x) < 0.05f)
			{
				continue;
			}
			Vector3 p = grid.transform.InverseTransformPoint(sprite.transform.position);
			int c = Mathf.RoundToInt(p.x / grid.cellWidth);
			int r = Mathf.RoundToInt(-p.y / grid.cellHeight);
			if (c >= 0 && c < cols && r >= 0 && r < rows && (cells[c, r] == null || cells[c, r].depth <= sprite.depth))
			{
				cells[c, r] = sprite;
			}
		}
		Dictionary<string, char> legend = new Dictionary<string, char>();
		sb.AppendLine("board " + grid.name + " (" + cols + "x" + rows + "):");
		for (int r = 0; r < rows; r++)
		{
			StringBuilder line = new StringBuilder("  ");
			for (int c = 0; c < cols; c++)
			{
				line.Append(cells[c, r] != null ? CharFor(cells[c, r].spriteName, legend) : '.');
			}
			sb.AppendLine(line.ToString());
		}
		foreach (KeyValuePair<string, char> entry in legend)
		{
			sb.AppendLine("  " + entry.Value + " " + entry.Key);
		}
	}

	// The name's first letter or digit if still free (upper case, then lower), else the first free character.
	static char CharFor(string name, Dictionary<string, char> legend)
	{
		char ch;
		if (legend.TryGetValue(name, out ch))
		{
			return ch;
		}
		List<char> tries = new List<char>();
		foreach (char n in name)
		{
			if (char.IsLetterOrDigit(n) && n < 128)
			{
				tries.Add(char.ToUpperInvariant(n));
				tries.Add(char.ToLowerInvariant(n));
				break;
			}
		}
		tries.AddRange(mcChars);
		ch = tries.Find(t => !legend.ContainsValue(t));
		legend[name] = ch;
		return ch;
	}
}
