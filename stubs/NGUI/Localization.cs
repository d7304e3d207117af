// Stand-in for NGUI 2.x Localization and UILocalize, not the real NGUI library.
// The host adds each language's strings with AddLanguage.
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
	static Localization mInstance;

	Dictionary<string, Dictionary<string, string>> mLanguages = new Dictionary<string, Dictionary<string, string>>();
	string mLanguage;

	// The Localization in the scene, or a new one on a "Localization" GameObject.
	public static Localization instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = Object.FindObjectOfType(typeof(Localization)) as Localization;
				if (mInstance == null)
				{
					mInstance = new GameObject("Localization").AddComponent<Localization>();
				}
			}
			return mInstance;
		}
	}

	public string currentLanguage
	{
		get { return mLanguage; }
		set { mLanguage = value; }
	}

	// Host side: the strings of one language (key -> text). The first language added becomes the current one.
	public void AddLanguage(string language, Dictionary<string, string> strings)
	{
		mLanguages[language] = new Dictionary<string, string>(strings);
		if (string.IsNullOrEmpty(mLanguage))
		{
			mLanguage = language;
		}
	}

	// The current language's text for key, or the key itself when there is none.
	public string Get(string key)
	{
		Dictionary<string, string> strings;
		string text;
		if (key != null && mLanguage != null && mLanguages.TryGetValue(mLanguage, out strings) && strings.TryGetValue(key, out text))
		{
			return text;
		}
		return key;
	}
}

public class UILocalize : MonoBehaviour
{
	public string key;

	void Start()
	{
		if (!string.IsNullOrEmpty(key))
		{
			UILabel label = GetComponent<UILabel>();
			if (label != null)
			{
				label.text = Localization.instance.Get(key);
			}
		}
	}
}
