/*
 * Serializable settings for one language: its LocalizationManager language value, whether it is
 * enabled, and the name shown for it.
 */
using System;
using UnityEngine;

[Serializable]
public class LocalizationLanguage 
{
	[SerializeField]
	private LocalizationManager.Languages language;
	[SerializeField]
	private bool isEnabled = true;
	[SerializeField]
	private string displayName = string.Empty;

	public LocalizationLanguage(LocalizationManager.Languages _language)
	{
		this.language = _language;
		// The default display name is the enum value's name in upper case.
		this.displayName = this.language.ToString().ToUpper();
	}

	public LocalizationManager.Languages Language
	{
		get
		{
			return this.language;
		}
		set
		{
			this.language = value;
		}
	}

	public bool IsEnabled
	{
		get
		{
			return this.isEnabled;
		}
		set
		{
			this.isEnabled = value;
		}
	}

	public string DisplayName
	{
		get
		{
			return this.displayName;
		}
		set
		{
			this.displayName = value;
		}
	}
}
