/*
 * Stores a serializable tree of localization folders and files. AddLocalizationFile walks a folder
 * path and creates any missing folders and files in the lists. Initialize builds name dictionaries
 * down the tree, and FindLocalizationFile reads only those dictionaries, so entries added later
 * are found only after Initialize runs again. UpdateLocalizationObjects loads every file's
 * entries, using a path built from the folder names.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class LocalizationFolder 
{
	[SerializeField]
	private string folderName = string.Empty;
	[SerializeField]
	private List<LocalizationFolder> subfolders = new List<LocalizationFolder>();
	[SerializeField]
	private List<LocalizationFile> files = new List<LocalizationFile>();

	private Dictionary<string, LocalizationFolder> folderDictionary;
	private Dictionary<string, LocalizationFile> fileDictionary;

	public LocalizationFolder(string _folderName)
	{
		this.folderName = _folderName;
	}

	public string FolderName
	{
		get
		{
			return this.folderName;
		}
		set
		{
			this.folderName = value;
		}
	}

	public List<LocalizationFolder> Subfolders
	{
		get
		{
			return this.subfolders;
		}
	}

	public List<LocalizationFile> Files
	{
		get
		{
			return this.files;
		}
	}

	public Dictionary<string, LocalizationFolder> FolderDictionary
	{
		get
		{
			return this.folderDictionary;
		}
	}

	public Dictionary<string, LocalizationFile> FileDictionary
	{
		get
		{
			return this.fileDictionary;
		}
	}

	public bool IsEmpty
	{
		get
		{
			return this.subfolders.IsEmpty() && this.files.IsEmpty();
		}
	}

	/// <summary>
	/// A dictionary is created only when its list has entries, so it stays null for an empty list
	/// and the loops below never touch it. Duplicate names make Add throw.
	/// </summary>
	public void Initialize()
	{
		if( subfolders.IsFilled() )
		{
			folderDictionary = new Dictionary<string, LocalizationFolder>();
		}

		if( files.IsFilled() )
		{
			fileDictionary = new Dictionary<string, LocalizationFile>();
		}

		foreach( LocalizationFolder subfolder in subfolders )
		{
			folderDictionary.Add(subfolder.FolderName, subfolder);
			subfolder.Initialize();
		}

		foreach( LocalizationFile file in files )
		{
			fileDictionary.Add(file.FileName, file);
		}
	}

	/// <summary>
	/// Consumes the caller's folders list. For ["UI", "Menu"] and "Buttons" it finds or creates UI,
	/// removes that entry, and recurses until Buttons exists in UI/Menu.
	/// </summary>
	public LocalizationFile AddLocalizationFile(List<string> folders, string fileName)
	{	// folders is filled from outside.
		if( folders.IsEmpty() )
		{
			LocalizationFile file = files.Find((f) => f.FileName == fileName);

			if( file == null )
			{
				file = new LocalizationFile(fileName);
				files.Add(file);
			}
			return file;
		}

		LocalizationFolder folder = subfolders.Find((f) => f.FolderName == folders.First());

		if( folder == null )
		{
			folder = new LocalizationFolder(folders[0]);
			subfolders.Add(folder);
		}

		folders.RemoveAt(0);
		
		return folder.AddLocalizationFile(folders, fileName);
	}

	/// <summary>
	/// The given path must already include this folder's name; each subfolder's name is appended
	/// for its own call.
	/// </summary>
	public void UpdateLocalizationObjects(string path)
	{
		foreach( LocalizationFile file in files )
		{
			file.UpdateLocalizationObjects(path);
		}

		foreach( LocalizationFolder folder in subfolders )
		{
			folder.UpdateLocalizationObjects(path + "/" + folder.FolderName);
		}
	}

	/// <summary>
	/// When removeFolder is true, the first entry is dropped first, so it names this folder and the
	/// list must not be empty. For ["Root", "UI"] and "Buttons", the root drops Root and finds UI;
	/// UI then drops its own name and returns its Buttons file.
	/// </summary>
	public LocalizationFile FindLocalizationFile(List<string> folders, string fileName, bool removeFolder = true)
	{
		if (removeFolder)
		{
			folders.RemoveAt(0);
		}

		if( folders.IsEmpty() )
		{	
			return fileDictionary.IsFilled() && fileDictionary.ContainsKey(fileName) ? fileDictionary[fileName] : null;
		}
		
		return folderDictionary.IsFilled() && folderDictionary.ContainsKey(folders.First()) ? folderDictionary[folders.First()].FindLocalizationFile(folders, fileName) : null;
	}
}
