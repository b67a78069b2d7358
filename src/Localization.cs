using System.Collections.Generic;
using UnityEngine;

// The game's texts in the current language. They ship in Resources/data/system/Localization.csv:
// the first line names the languages (KEY,CH,EN,...), each other line is a "#Key" and its texts.
// A key the table lacks, or an empty cell, reads as the key itself.
public class Localization
{
	private const string PATH = "data/system/Localization";

	private static Localization _instance;

	public static Localization instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new Localization();
				_instance.SetLanguage(MyGameManager.language, false);
			}
			return _instance;
		}
	}

	private Dictionary<string, string> _dictionary = new Dictionary<string, string>();

	// The language in use, as the table's first line names it (e.g. "CH").
	public string Lang { get; private set; } = "CH";

	public static string GetText(string key)
	{
		if (string.IsNullOrEmpty(key))
			return key ?? string.Empty;
		string value;
		return instance._dictionary.TryGetValue(key, out value) ? value : key;
	}

	// A language the table lacks falls back to its first one. With save, the choice is kept for the
	// next run. Listeners of EventSetLang redraw their texts.
	public void SetLanguage(string name, bool save)
	{
		var asset = Resources.Load<TextAsset>(PATH);
		string[,] grid = asset == null ? new string[1, 1] : CSVReader.SplitCsvGrid(asset.text);
		if (asset == null)
			MyDebug.LogError("Localization: no table at " + PATH);

		int column = 1;
		for (int x = 1; x < grid.GetUpperBound(0); x++)
		{
			if (grid[x, 0] == name)
			{
				column = x;
				break;
			}
		}
		Lang = grid.GetUpperBound(0) > column && grid[column, 0] != null ? grid[column, 0] : name;

		_dictionary = new Dictionary<string, string>();
		for (int y = 1; y < grid.GetUpperBound(1); y++)
		{
			string key = grid[0, y];
			if (string.IsNullOrEmpty(key) || _dictionary.ContainsKey(key))
				continue;
			string value = grid[column, y];
			if (!string.IsNullOrEmpty(value))
				_dictionary.Add(key, value);
		}

		if (save)
			MyGameManager.language = Lang;
		Events.instance.Raise(new EventSetLang());
	}
}
