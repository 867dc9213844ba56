/*
 * Holds one Open Graph object, serialized by Unity: its Graph node id, display title, internal
 * game id, type, description and image url. The full constructor cleans up its input: it strips
 * symbols from the description, prefixes relative image urls with a fixed base and the type, and
 * takes the node id either as plain text or from the id field of a JSON object. IsFound checks
 * whether an entry refers to another entry or to a game entity by internal id. ValidateUpdate also
 * compares title or description, which shows whether a stored entry still matches.
 */
using UnityEngine;
using Facebook.MiniJSON;
using System;
using System.Collections.Generic;

[Serializable]
public class OpenGraphData
{
	[SerializeField]
	private string nodeId;
	[SerializeField]
	private string title;
	[SerializeField]
	private string internalName;
	[SerializeField]
	private OpenGraph.GraphObject type;
	[SerializeField]
	private string description;
	[SerializeField]
	private string imageUrl;
	
	/// <summary>
	/// Parameterless constructor for Unity serialization. Every field keeps its default.
	/// </summary>
	public OpenGraphData()
	{
		
	}
	
	public OpenGraphData(OpenGraph.GraphObject type, string title, string internalName, string description, string imageUrl, string nodeId)
	{
		// Strip out symbols (emoji's) from the description.
		description = NGUIText.StripSymbols(description);

		if(imageUrl != null)
		{
			// A null image url stays null. A url that already contains the base is kept. Any other
			// value becomes base/Type/value, so fish01.png for a Fish becomes
			// base/Fish/fish01.png.
			if(!imageUrl.Contains("http://cdn.example/CP/OG"))
				imageUrl = string.Format("{0}/{1}/{2}", "http://cdn.example/CP/OG", type, imageUrl);
		}


		if(type == OpenGraph.GraphObject.Uncategorized)
		{
			Debug.LogWarning(string.Format("Warning object {0} ({1}) with node {2} has NO category!", title, internalName, nodeId));
		}

		this.type = type;
		this.title = title;
		this.internalName = internalName;
		this.description = description;
		this.imageUrl = imageUrl;

		// If nodeId parses to a JSON object, its id value is stored, and an object without an id
		// leaves nodeId null. Any other parse result, such as a bare number, keeps the input
		// string as given.
		object obj = Json.Deserialize(nodeId);
		if (obj is Dictionary<string, object>)
		{
			var dict = (Dictionary<string, object>)obj;

			object id;
			if (dict.TryGetValue("id", out id))
				this.nodeId = (string)id;
		}
		else
			this.nodeId = nodeId;
	}

	public string NodeId 	{ get { return nodeId; } set { nodeId = value; } }
	public string Title 	{ get { return title; } set { title = value; } }
	public string InternalName 	{ get { return internalName; } set { internalName = value; } }
	public string Description 	{ get { return description; } set { description = value; } }
	public string ImageUrl	{ get { return imageUrl; } set { imageUrl = value; } }
	public OpenGraph.GraphObject Type { get { return type; } set { type = value; } }
	
	/// <summary>
	/// Matches by internal name only.
	/// </summary>
	public bool IsFound(OpenGraphData ogData) { return internalName == ogData.InternalName; }
	public bool IsFound(Entity entity) 
	{ 
		// An item can match only if it is a collectable fish, bug or shell, or garbage. Any other
		// item returns false before the ID is compared.
		if(entity is Item)
		{
			OpenGraph.GraphObject t = OpenGraph.GraphObject.Uncategorized;

			Item item = (Item)entity;

			if(item.Data.SelectedStage.InformationData.Category == ItemInformationData.Categories.Collectable)
			{
				switch(item.Data.SelectedStage.InformationData.CollectableData.CollectableType)
				{
					case ItemCollectableData.CollectableTypes.Fish: t = OpenGraph.GraphObject.Fish; break;
					case ItemCollectableData.CollectableTypes.Bug: t = OpenGraph.GraphObject.Bug; break;
					case ItemCollectableData.CollectableTypes.Shell: t = OpenGraph.GraphObject.Shell; break;
				}
			}
			else if(item.Data.SelectedStage.InformationData.Category == ItemInformationData.Categories.Garbage)
			{
				t = OpenGraph.GraphObject.Garbage;
			}

			if(t == OpenGraph.GraphObject.Uncategorized)
				return false;

			return internalName == item.ID;
		}
		else if(entity is NPC)
		{
			NPC npc = entity as NPC;
			return internalName == npc.ID;
		}
		else if(entity is Structure)
		{
			Structure building = entity as Structure;
			return internalName == building.ID;
		}
		
		return false; 
	}
	
	/// <summary>
	/// Null and empty descriptions count as equal, and the image url must match exactly. The title
	/// is not compared.
	/// </summary>
	public bool ValidateUpdate(OpenGraphData ogData) { return internalName == ogData.InternalName && (description ?? string.Empty) == (ogData.Description ?? string.Empty) && imageUrl == ogData.ImageUrl; }
	/// <summary>
	/// Uses the same item category filter as IsFound. It then also requires the title to equal the
	/// localized display name.
	/// </summary>
	public bool ValidateUpdate(Entity entity) 
	{ 
        if (entity is Item)
        {
			OpenGraph.GraphObject t = OpenGraph.GraphObject.Uncategorized;
			
			Item item = (Item)entity;
			
			if(item.Data.SelectedStage.InformationData.Category == ItemInformationData.Categories.Collectable)
			{
				switch(item.Data.SelectedStage.InformationData.CollectableData.CollectableType)
				{
					case ItemCollectableData.CollectableTypes.Fish: t = OpenGraph.GraphObject.Fish; break;
					case ItemCollectableData.CollectableTypes.Bug: t = OpenGraph.GraphObject.Bug; break;
					case ItemCollectableData.CollectableTypes.Shell: t = OpenGraph.GraphObject.Shell; break;
				}
			}
			else if(item.Data.SelectedStage.InformationData.Category == ItemInformationData.Categories.Garbage)
			{
				t = OpenGraph.GraphObject.Garbage;
			}
			
			if(t == OpenGraph.GraphObject.Uncategorized)
				return false;
			
			// The description is compared after stripping symbols, as the constructor stores it,
			// so emoji in the localized text do not cause a mismatch.
			return internalName == item.ID && title == item.LocalizedDisplayName && (description ?? string.Empty) == (NGUIText.StripSymbols(item.LocalizedDescription) ?? string.Empty);
		}
		else if (entity is NPC)
        {
			NPC npc = entity as NPC;
			return internalName == npc.ID && title == npc.LocalizedDisplayName;
		}
		else if (entity is Structure)
        {
			Structure building = entity as Structure;
			return internalName == building.ID && title == building.LocalizedDisplayName;
		}
        return false;
	}
}
