/*
 * An unchangeable record of one language: its system enum value, English and native names, and an
 * index.
 */
using UnityEngine;

[System.Serializable]
public class Language
{
	public readonly SystemLanguage systemLanguage;
	public readonly string englishName;
	public readonly string nativeName;
	public readonly int index;

	public Language(SystemLanguage systemLanguage, string englishName, string nativeName, int index)
	{
		this.systemLanguage = systemLanguage;
		this.englishName = englishName;
		this.nativeName = nativeName;
		this.index = index;
	}
}
