/*
 * Loads a localized string table for one language and serves lookups by key. The constructor takes
 * the language from a saved PlayerPrefs int or, failing that, from the device language, then
 * ChangeLanguage loads the matching plist through the base loader and saves the choice. Lookups
 * hash the requested key the same way loading hashed the plist keys.
 */
using UnityEngine;
using System.Collections.Generic;
using PelbeLor.Library.Unity;
using PelbeLor.Library.Data;

public class StringBagStorage : LogicDataStorageBase
{
	/// <summary>
	/// Only English and Korean have files here; any other language falls back to the English file
	/// in ChangeLanguage.
	/// </summary>
	Dictionary<SupportLanguage, string> m_plistFileName;
	Dictionary<int, string> m_stringBag;
	const string m_kLanguageString = "StringBagLanguage";
	
	public StringBagStorage(string path)
	{
		m_plistFileName = new Dictionary<SupportLanguage, string>();
		m_plistFileName.Add(SupportLanguage.kEnglish, "StringBag_en");
		m_plistFileName.Add(SupportLanguage.kKorean, "StringBag_ko");
				
		SupportLanguage language = SupportLanguage.kEnglish;
		
		if(PlayerPrefs.HasKey(m_kLanguageString))
		{
			language = (SupportLanguage)PlayerPrefs.GetInt(m_kLanguageString);
		}
		else
		{
			switch(Application.systemLanguage)
			{
			case SystemLanguage.English:
				language = SupportLanguage.kEnglish;
				break;
				
			case SystemLanguage.Korean:
				language = SupportLanguage.kKorean;
				break;
				
			case SystemLanguage.Chinese:
				language = SupportLanguage.kChineseCn;
				break;
			case SystemLanguage.Russian:
				language = SupportLanguage.kRussian;
				break;
			case SystemLanguage.French:
				language = SupportLanguage.kFrench;
				break;
			case SystemLanguage.Dutch:
				language = SupportLanguage.kDutch;
				break;
			case SystemLanguage.Spanish:
				language = SupportLanguage.kSpanish;
				break;
			case SystemLanguage.Portuguese:
				language = SupportLanguage.kPortuguese;
				break;
			default:
				language = SupportLanguage.kEnglish;
				break;
				
			}
		}
		
		ChangeLanguage(language);
	}

	public override void Load(PList plist)
	{
		m_stringBag = new Dictionary<int, string>();

		foreach(KeyValuePair<string, object> stringKeyValue in plist)
		{
			// Entries are stored under the key's hash code, so two plist keys with equal hashes
			// make Add throw.
			m_stringBag.Add(stringKeyValue.Key.GetHashCode(), (string)stringKeyValue.Value);
		}
	}

	public string GetString(string key)
	{
		int hashKey = key.GetHashCode();
		
		if(m_stringBag.ContainsKey(hashKey) == false)
		{
			// A missing key returns this fixed text instead of throwing.
			return "String Bag Key Not Found";
		}
		
		return m_stringBag[hashKey];
	}
	
	public string GetString(string key, string item)
	{
		// The found string acts as a format string with item as {0}; the not-found text passes
		// through unchanged.
		return string.Format(GetString(key),item);
	}
	
	public void ChangeLanguage(SupportLanguage language)
	{
		if(m_plistFileName.ContainsKey(language))
		{
			Load(LogicDataManager.Instance.DatabasePath + m_plistFileName[language]);
		}
		else
		{
			Load(LogicDataManager.Instance.DatabasePath + m_plistFileName[SupportLanguage.kEnglish]);
		}
		// The requested language is saved even when the English file was loaded as fallback, so
		// the next start picks the same language again.
		PlayerPrefs.SetInt(m_kLanguageString, (int)language);
	}
}
