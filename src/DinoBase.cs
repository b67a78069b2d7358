/*
 * A lazily created singleton that maps text keys to values read from a CSV resource in the current
 * localization language. ParseCSVFile reads row 0 as keys and column 0 as language codes, and
 * picks the row for Localization's language, or row 1 if there is none. For each key column it
 * takes that row's cell, falling back to row 1 and then to the key itself. getTextByKey parses on
 * first use, and again after ClearDict, and returns the key itself when it is absent.
 */
using System.Collections.Generic;
using UnityEngine;

public class DinoBase
{
	private const string PATH = "data/system/DinoBase";

	private static DinoBase _instance;

	private Dictionary<string, string> _dictionary = new Dictionary<string, string>();

	private DinoBase ()
	{
	}

	public static DinoBase instance {
		get {
			if (_instance == null)
				_instance = new DinoBase ();
			return _instance;
		}
	}

	//парсинг текстового файла
	public void ParseCSVFile ()
	{
		if (_dictionary != null) {
			_dictionary.Clear ();
		} else {
			_dictionary = new Dictionary<string, string> ();
		}
		
		string str = Resources.Load<TextAsset> (PATH).text;
		string[,] grid = CSVReader.SplitCsvGrid (str);

		string lang = Localization.instance.Lang.ToString ();

		int row = 1;
		// j runs from 1 up to, but not including, the last row index given by GetUpperBound(0).
		for (int j = 1; j < grid.GetUpperBound(0); j++) {
			if (grid [j, 0].CompareTo (lang) == 0) {
				row = j;
				break;
			}
		}
		for (int i = 1; i < grid.GetUpperBound(1); i++) {
			// Columns with a null header or a header starting with '$' are skipped.
			if (grid [0, i] != null && grid [0, i] [0] != '$') {
				string key = grid [0, i];
				string value = grid [row, i];
				// Example: if key column "HELLO" is empty in the chosen row, row 1's cell is used;
				// if that is empty too, the value becomes "HELLO".
				if (value == string.Empty) {
					value = grid [1, i];
					if (value == string.Empty) {
						value = key;
					}
				}
				DictionaryAdd (key, value);
			}
		}
		
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// For a duplicate key the first value is kept and later ones are only logged as errors.
	/// </summary>
	private void DictionaryAdd (string wordCode, string wordValue)
	{
		if (!_dictionary.ContainsKey (wordCode)) {
			_dictionary.Add (wordCode, wordValue);
		}
		else
		{
			MyDebug.LogError ("Dictionary ContainsKey " + wordCode + " " + wordValue);
		}
	}
	
	//получаем значение, записанное в ключе
	public static string GetText (string key)
	{
		Debug.Log ("DinoBase的GetText函数参数位：" + key);
		return instance.getTextByKey (key);
	}

	public static void Clear ()
	{
		instance.ClearDict ();
	}
	
	//получаем значение, записанное в ключе
	public string getTextByKey (string key)
	{
		Debug.Log ("getTextByKey");
		// The file is parsed when the dictionary is null or empty, so a CSV that yields no keys is
		// reparsed on every lookup.
		if (_dictionary == null || _dictionary.Count <= 0) {
			Debug.Log ("字典中无数据，添加");
			ParseCSVFile ();
		}

		if(_dictionary != null && _dictionary.ContainsKey(key))
		{
			return _dictionary[key];
		}
		else
		{
			return key;
		}

		
 }
	
	public void ClearDict ()
	{
		// Setting null instead of clearing works because ParseCSVFile creates a new dictionary
		// when it finds null.
		_dictionary = null;
	}
}
