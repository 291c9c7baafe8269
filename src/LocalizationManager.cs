/*
 * Lazily created singleton that loads key=value lines from a Resources text asset. The asset is
 * named "Chinese" when the system language name contains that word, else "English". The first
 * occurrence of a key wins, lines without '=' are skipped, and GetValue returns null for unknown
 * keys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LocalizationManager
{
	private static LocalizationManager _instance;
	private const string chinese = "Chinese";
	private const string english = "English";
	public string language = english;
	private Dictionary<string, string> dic = new Dictionary<string, string>();

	public LocalizationManager()
	{
		language = Application.systemLanguage.ToString().Contains(chinese) ? chinese : english;
		TextAsset textasset = Resources.Load<TextAsset>(language);
		// A missing asset leaves the dictionary empty, so every lookup returns null.
		if (textasset == null)
			return;

		string text = textasset.text;

		string[] s = text.Split(new char[] { '\n' });
		foreach (string str in s)
		{
			if (str == null)
				continue;

			// Only strArray[1] is kept, so "a=b=c" stores "b" under "a".
			string[] strArray = str.Split(new char[] { '=' });
			if (strArray.Length < 2)
				continue;

			if (dic.ContainsKey(strArray[0]))
				continue;

			dic.Add(strArray[0], strArray[1]);
		}
	}

	public static LocalizationManager GetInstance
	{
		get
		{
			if (_instance == null)
				_instance = new LocalizationManager();

			return _instance;
		}
	}

	public string GetValue(string key)
	{
		if (!dic.ContainsKey(key))
			return null;

		string str = null;
		dic.TryGetValue(key, out str);

		return str;
	}
}
