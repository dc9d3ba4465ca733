/*
 * Stores game-wide localization settings as an asset and maps language code strings to the
 * LanguageCode enum.
 */
using UnityEngine;
using System;


[System.Serializable]
public class LocalizationSettings : ScriptableObject
{
	/////////////////////////////////
	// Public fields valid for the whole game 
	/////////////////////////////////
	
	public string[] sheetTitles;
	public bool useSystemLanguagePerDefault = true;
	public string defaultLangCode = "EN";

	public static LanguageCode GetLanguageEnum( string langCode )
	{
		// Only the input is upper-cased before matching. An unknown code logs an error and falls
		// back to EN.
		langCode = langCode.ToUpper ();
		foreach (LanguageCode suppLang in Enum.GetValues(typeof(LanguageCode))) {
			if ( suppLang + string.Empty == langCode )
				return suppLang;
		} 
		Debug.LogError ( "ERORR: There is no language: [" + langCode + "]" );
		return LanguageCode.EN;
	}
}
