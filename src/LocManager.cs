using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Localised text. Reads the strings table (an id column and one column per language, named as in
/// Languages) and answers in the current language, falling back to English where a translation is
/// missing. An id the table does not hold gives "#" + id, so it shows up on screen.
/// The language is saved in PlayerPrefs under "language".
/// </summary>
public class LocManager : MonoBehaviour
{
	public enum Languages
	{
		English,
		French,
		Germany,
		Italian,
		Japanese,
		Korean,
		BrazilianPortuguese,
		Russian,
		Spanish,
		TraditionalChinese,
		SimplifiedChinese
	}

	public enum Categories
	{
		Menu
	}

	private const string stringsPath = "Localisation/Strings";
	private const string playerPrefsKeyLanguage = "language";

	public static LocManager Instance;

	/// <summary>
	/// Font with the glyphs of the Asian languages, used where the default font lacks them.
	/// </summary>
	public Font ExtraSupportFont;

	private Languages currentLanguage = Languages.English;
	/// <summary>
	/// Id -> text per language (index = Languages value), by category.
	/// </summary>
	private Dictionary<Categories, Dictionary<int, string[]>> strings;

	public Languages CurrentLanguage
	{
		get { return currentLanguage; }
		set
		{
			currentLanguage = value;
			PlayerPrefs.SetString(playerPrefsKeyLanguage, value.ToString());
			PlayerPrefs.Save();
		}
	}

	void Awake()
	{
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}

		Instance = this;
		DontDestroyOnLoad(gameObject);

		currentLanguage = ReadSavedLanguage();
		ReadStrings();
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public string Get(int id)
	{
		return Get(Categories.Menu, id);
	}

	public string Get(Categories category, int id)
	{
		if (strings == null)
		{
			ReadStrings();
		}

		Dictionary<int, string[]> categoryStrings;
		string[] texts;
		if (!strings.TryGetValue(category, out categoryStrings) || !categoryStrings.TryGetValue(id, out texts))
		{
			Debug.LogWarning("[LocManager] No string " + id + " in " + category);
			return "#" + id;
		}

		string text = texts[(int)currentLanguage];
		if (string.IsNullOrEmpty(text))
		{
			text = texts[(int)Languages.English];
		}
		if (string.IsNullOrEmpty(text))
		{
			Debug.LogWarning("[LocManager] String " + id + " has no text");
			return "#" + id;
		}
		return text;
	}

	/// <summary>
	/// True for the languages that need ExtraSupportFont.
	/// </summary>
	public bool IsAsianLanguage()
	{
		return currentLanguage == Languages.Japanese ||
			currentLanguage == Languages.Korean ||
			currentLanguage == Languages.TraditionalChinese ||
			currentLanguage == Languages.SimplifiedChinese;
	}

	private static Languages ReadSavedLanguage()
	{
		string saved = PlayerPrefs.GetString(playerPrefsKeyLanguage, string.Empty);
		Languages language;
		if (!string.IsNullOrEmpty(saved) && Enum.TryParse(saved, true, out language) && Enum.IsDefined(typeof(Languages), language))
		{
			return language;
		}
		if (!string.IsNullOrEmpty(saved))
		{
			Debug.LogWarning("[LocManager] Unknown saved language '" + saved + "', using English");
		}
		return Languages.English;
	}

	private void ReadStrings()
	{
		strings = new Dictionary<Categories, Dictionary<int, string[]>>();
		Dictionary<int, string[]> menuStrings = new Dictionary<int, string[]>();
		strings.Add(Categories.Menu, menuStrings);

		TextAsset table = Resources.Load(stringsPath) as TextAsset;
		if (table == null)
		{
			Debug.LogError("[LocManager] Strings table '" + stringsPath + "' not found");
			return;
		}

		string[] languageNames = Enum.GetNames(typeof(Languages));
		List<Dictionary<string, string>> rows = LevelsCSV.ParseTable(table.text);
		for (int i = 0; i < rows.Count; i++)
		{
			int id = LevelsCSV.GetInt(rows[i], "id", -1);
			if (id < 0)
			{
				Debug.LogError("[LocManager] Strings row " + (i + 1) + " has no id");
				continue;
			}

			string[] texts = new string[languageNames.Length];
			for (int l = 0; l < languageNames.Length; l++)
			{
				// The table writes a line break as \n
				texts[l] = LevelsCSV.GetString(rows[i], languageNames[l], string.Empty).Replace("\\n", "\n");
			}
			menuStrings[id] = texts;
		}
		Debug.Log("[LocManager] Read " + menuStrings.Count + " strings, language " + currentLanguage);
	}
}
