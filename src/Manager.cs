/*
 * Base for scene managers reached as singletons through Instance, which finds the object of type T
 * on first use. Each closed type Manager<T> has its own static instance, class name and saveData
 * table. SetData(Hashtable) takes in a manager's table, and GetData files it back into the outer
 * save under the class name. It also builds web requests from named URLs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

public class Manager<T> : MonoBehaviour where T : Manager<T>
{
	private static T instance = default(T);
	
	protected static string className = string.Empty;

	protected bool initialized;
	
	protected static Hashtable saveData = new Hashtable(); //The data that is to be saved.
	
	protected Dictionary<string, string> urls = new Dictionary<string, string>(); //The URLs for the database connections.
	
	public static T Instance 
	{ 
		get
		{
			// A failed search leaves instance null, so each later access searches again.
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(T)) as T;
				className = typeof(T).ToString();
			}
			
			return instance;
		}
	}
	public bool Initialized
	{
		get
		{
			return initialized;
		}
	}

	public virtual void Initialize()
	{
		if (instance == null)
		{
			instance = FindObjectOfType(typeof(T)) as T;
			className = typeof(T).ToString();
		}
		
		initialized = true;
	}
	public virtual void NewGame()
	{

	}

	protected void AddURL(string id, string fileName, string extension = ".php")
	{
		urls.Add(id, (Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://server.example") + "/CP/PHP/" + fileName + extension);
	}
	
	protected WWW CreateConnection(string id, Dictionary<string, object> formParameters = null)
	{
		if (formParameters != null)
		{
			return new WWW(urls[id], new WWWForm().Create(formParameters));
		}
		else
		{
			return new WWW(urls[id]);
		}
	}
	protected virtual bool HasError(WWW www, string errorType = null, bool handlePersistant = true)
	{
		if (!string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(errorType) )
		{
			Debug.LogError(errorType + ": " + www.error);
		}
		return !string.IsNullOrEmpty(www.error);
	}
	
	public virtual IEnumerator HandlePopup(string id)
	{
		MenuManager.Instance.Set<Popup>(id, MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);
		// Polls about once a frame until the popup slot is no longer assigned.
		while (MenuManager.Instance.Popups.Assigned) 
			yield return new WaitForSeconds(Time.deltaTime); 
	} 

	public virtual void SetData(Hashtable _saveData)
	{
		// The table is kept by reference, so a subclass that later clears saveData also clears the
		// caller's table.
		saveData = _saveData;
		SetData();
	}
	protected virtual void SetData()
	{

	}

	public virtual void GetData(Hashtable data)
	{
		if (saveData.IsFilled())
			data.Set(className, saveData);
	}

	public virtual void Clear()
	{
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}
}
