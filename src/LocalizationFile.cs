/*
 * Holds one localization file's key-value entries, which UpdateLocalizationObjects loads from a
 * Unity Resources text asset.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class LocalizationFile 
{
	[SerializeField]
	private string fileName = string.Empty;

	private Dictionary<string, string > objects = new Dictionary<string, string>();

	public LocalizationFile(string _fileName)
	{
		this.fileName = _fileName;
	}

	public string FileName
	{
		get
		{
			return this.fileName;
		}
		set
		{
			this.fileName = value;
		}
	}

	public Dictionary<string, string> Objects
	{
		get
		{
			return this.objects;
		}
	}

	public void UpdateLocalizationObjects(string path)
	{
		// For path "Localization/English" and file "Menu" this gives "Localization/English/Menu".
		// When no asset loads, the previous entries stay.
		path = string.Format("{0}/{1}", path, this.fileName);

		TextAsset ta = Resources.Load(path) as TextAsset;

		if( ta != null )
		{
			ByteReader reader = new ByteReader(ta);
			
			this.objects = reader.ReadDictionary();
		}
	}
}
