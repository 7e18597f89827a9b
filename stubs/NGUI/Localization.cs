// Stands in for NGUI's Localization: the game's strings for one language at a time, read from the
// language files (Resources/EN-US.txt, ZH-HK.txt, ZH-CN.txt) of "key = value" lines, where "\n"
// in a value is a line break. The chosen language is kept in PlayerPrefs, as NGUI keeps it.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
	static Localization mInstance;

	/// <summary>The language used when none has been chosen yet.</summary>
	public string startingLanguage = "EN-US";

	Dictionary<string, string> mDictionary = new Dictionary<string, string>();
	string mLanguage;

	/// <summary>The one Localization, made (and kept across scene loads) on first use.</summary>
	public static Localization instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = FindObjectOfType<Localization>();
				if (mInstance == null)
				{
					GameObject go = new GameObject("_Localization");
					DontDestroyOnLoad(go);
					mInstance = go.AddComponent<Localization>();
				}
			}
			return mInstance;
		}
	}

	/// <summary>Setting it loads that language's file; an unknown name leaves no strings.</summary>
	public string currentLanguage
	{
		get
		{
			if (string.IsNullOrEmpty(mLanguage))
			{
				currentLanguage = PlayerPrefs.GetString("Language", startingLanguage);
			}
			return mLanguage;
		}
		set
		{
			if (mLanguage != value)
			{
				startingLanguage = value;
				if (!string.IsNullOrEmpty(value))
				{
					TextAsset asset = Resources.Load(value, typeof(TextAsset)) as TextAsset;
					if (asset != null)
					{
						Load(asset);
						return;
					}
				}
				mLanguage = null;
				mDictionary.Clear();
				PlayerPrefs.DeleteKey("Language");
			}
		}
	}

	void Awake()
	{
		if (mInstance == null || mInstance == this)
		{
			mInstance = this;
			DontDestroyOnLoad(gameObject);
			currentLanguage = PlayerPrefs.GetString("Language", startingLanguage);
		}
		else Destroy(gameObject);
	}

	void OnDestroy() { if (mInstance == this) mInstance = null; }

	void Load(TextAsset asset)
	{
		mLanguage = asset.name;
		PlayerPrefs.SetString("Language", mLanguage);
		mDictionary.Clear();
		foreach (string line in asset.text.Split('\n'))
		{
			if (line.StartsWith("//")) continue;
			string[] split = line.Split(new char[] { '=' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (split.Length == 2)
				mDictionary[split[0].Trim()] = split[1].Trim().Replace("\\n", "\n");
		}
	}

	/// <summary>The string for the key in the current language, or the key itself if there is none.</summary>
	public string Get(string key)
	{
		string val;
		return mDictionary.TryGetValue(key, out val) ? val : key;
	}
}
