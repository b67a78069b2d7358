/*
 * Holds news entries mapped from XML attributes, and a lazily parsed localization table for news
 * texts read from a CSV file under Resources. NewsLocalization parses the CSV on the first lookup
 * after creation or after ClearDict, and returns the key itself when no entry exists.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;


[XmlTypeAttribute("news")]
	public class News
	{
		[XmlAttribute("name")]
		public string Name;
		
		[XmlAttribute("link")]
		public string Link;
		
		[XmlAttribute("title")]
		public string Title;

		[XmlAttribute("text")]
		public string Text;

		[XmlAttribute("imagePath")]
		public string ImagePath;

		[XmlAttribute("is_new")]
		public bool IsNew = true;

		[XmlAttribute("date")]
		public DateTime NewsDate;

		public Sprite GetIcon()
		{
			string str = string.Format(ImagePath);
			Sprite sprite = MyLoad.sprite("UI/News/" + str);

			return sprite;
		}
	}

public class NewsLocalization
{
	private const string PATH = "data/system/News";
	
	static NewsLocalization _instance;
	Dictionary<string, string> _dictionary;

	/// <summary>
	/// The private constructor leaves instance as the only way to get the table.
	/// </summary>
	NewsLocalization(){}

	public static NewsLocalization instance 
	{
		get
		{
			if (_instance == null)
				_instance = new NewsLocalization ();
			return _instance;
		}
	}

	void ParseCSVFile()
	{
		if(_dictionary != null)
		{
			_dictionary.Clear();
		}
		else
		{
			_dictionary = new Dictionary<string, string>();
		}


		TextAsset file = Resources.Load<TextAsset>(PATH);

		// grid[i, 0] holds language names and grid[0, x] holds keys; the loop below finds the
		// index of the current language.
		string[,] grid = CSVReader.SplitCsvGrid(file.text);

		string langName = Localization.instance.Lang.ToString();

		// Index 1 is used when the current language isn't found, and it also supplies the fallback
		// for empty values.
		int langIndex = 1;
		for (int i = 1; i < grid.GetUpperBound(0); i++)
		{
			string key = grid[i, 0];

			if(key.CompareTo(langName) == 0)
			{
				langIndex = i;
				break;
			}
		}

		for (int x = 1; x < grid.GetUpperBound(1); x++)
		{
			if(grid[0, x] != null)
			{
				// Keys starting with '$' are skipped.
				if(grid[0, x][0] == '$')
				{
					continue;
				}
				string wordCode = grid[0, x];
				string wordValue = grid[langIndex, x];

				// An empty value falls back to the text at index 1, then to the key itself, so a
				// key with no text anywhere maps to itself.
				if(wordValue == string.Empty)
				{
					wordValue = grid[1, x];
					if(wordValue == string.Empty)
					{
						wordValue = wordCode;
					}
				}

				DictionaryAdd(wordCode, wordValue);
			}
		}
		Resources.UnloadUnusedAssets();

	}
	
	void DictionaryAdd (string wordCode, string wordValue)
	{
		if ( !_dictionary.ContainsKey( wordCode ) )
		{
			_dictionary.Add( wordCode, wordValue );
		}
		else
		{
			// A duplicate key keeps its first value; later ones are only logged.
			MyDebug.LogError("Dictionary ContainsKey " + wordCode + " " + wordValue);
		}
		
	}
	
	
	public static string GetText (string key )
	{
		return instance.getTextByKey(key);
	}
	
	public static void Clear()
	{
		instance.ClearDict();
	}
	
	public string  getTextByKey (string key )
	{
		if (_dictionary == null)
		{
			ParseCSVFile();
		}
		
		if (_dictionary != null && _dictionary.ContainsKey(key) )
			return _dictionary[key];
		else
			return key;
	}

	public void  ClearDict ()
	{
		// Setting null rather than clearing makes the next lookup re-parse, which reads the
		// current language again.
		_dictionary = null;
	}
	
}
