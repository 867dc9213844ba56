/*
 * Pages through the active start-of-game messages held by StartOfGameMessageManager, one message
 * per page. InitializeBase caches one content group per message type. UpdateGraphics shows only
 * the group matching the current message, fills its labels, then fills its items, rewards or
 * prefabs. Each page shown is marked read and the game is saved. Continue applies the message's
 * button action, then removes that message from the list, or clears the whole list for a Continue
 * button.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StartOfGameMessagePopup : RewardPopup 
{
	#region Variables
	
	/// <summary>
	/// Index into ActiveStartOfGameMessages; Enable resets it to 0.
	/// </summary>
	int currentPage = 0;
	
	// Titles from the several different types of message for a specific page
	Dictionary<StartOfGameMessage.MessageTypes, UILabel> titleLabels = new Dictionary<StartOfGameMessage.MessageTypes, UILabel>();
	// Descriptions from the several different types of message for a specific page
	Dictionary<StartOfGameMessage.MessageTypes, UILabel> descriptionLabels = new Dictionary<StartOfGameMessage.MessageTypes, UILabel>();
	// Button Text from the several different types of message for a specific page
	UILabel buttonLabel = null;
	#endregion

	#region Variables
	
	private int totalPages { get { return Manager<StartOfGameMessageManager>.Instance.ActiveStartOfGameMessages.Count; } }
	
	/// <summary>
	/// For example, with 3 messages page 2 has no next page and page 0 has no previous page; with a
	/// single message both are false.
	/// </summary>
	private bool HasNextPage { get { return (this.totalPages > 1 && (this.currentPage + 1) < this.totalPages); } }
	private bool HasPreviousPage { get { return (this.totalPages > 1 && (this.currentPage - 1) >= 0); } }
	#endregion

	#region Main Methods
	
	public override void InitializeBase()
	{
		// Assigned before the base call runs, so the reward panel is set during base
		// initialization.
		this.rewardPanelTransform = base.transform.FindChild("Anchor_Top/PopupPanel/Content/Objects/RewardPanel"); 
		
		base.InitializeBase();
		
		this.cachedTransforms.Add("NextDisabled", this.cachedTransforms["PopupPanel"].FindChild("Content").FindChild("Next").FindChild("Disabled"));
		this.cachedTransforms.Add("PreviousDisabled", this.cachedTransforms["PopupPanel"].FindChild("Content").FindChild("Previous").FindChild("Disabled"));
		
		// Every enum value needs a child under Content with the same name, holding Title and
		// Description labels. The dictionary Add calls throw if this loop runs a second time.
		foreach (StartOfGameMessage.MessageTypes type in Enum.GetValues(typeof(StartOfGameMessage.MessageTypes)))
		{
			string name = type.ToString();
			
			this.cachedTransforms.Add(name, this.cachedTransforms["PopupPanel"].FindChild("Content").FindChild(name));
			this.titleLabels.Add(type, this.cachedTransforms[name].FindChild("Title").GetComponent<UILabel>());
			this.descriptionLabels.Add(type, this.cachedTransforms[name].FindChild("Description").GetComponent<UILabel>());
		}
		
		// The "Prefab" entry must already be cached when this line runs.
		this.cachedTransforms.Add("PrefabHolder", this.cachedTransforms["Prefab"].FindChild("Object"));
		
		this.buttonLabel = this.cachedTransforms["PopupPanel"].FindChild("Content/ContinueButton/Title").GetComponent<UILabel>();
	}

	public override void Show()
	{
		// With no active messages the popup closes instead of showing.
		if (Manager<StartOfGameMessageManager>.Instance.ActiveStartOfGameMessages.IsEmpty()) {
			this.Close();
		} else {
			base.Show();
		}
	}
	
	public override void Enable()
	{
		base.Enable();
		
		this.currentPage = 0;
		// Enable always restarts at the first message.
		this.UpdateInformation(Manager<StartOfGameMessageManager>.Instance.ActiveStartOfGameMessages.First());
	}
	
	private void UpdateInformation(StartOfGameMessage startOfGameMessage)
	{
		this.UpdateGraphics(startOfGameMessage);
		
		if (!startOfGameMessage.MessageRead) {
			startOfGameMessage.MessageRead = true;
		}

		// The save runs on every page shown, even when the message was already read.
		HandleData.SaveGame();
	}
	
	private void UpdateGraphics(StartOfGameMessage startOfGameMessage)
	{
		foreach (StartOfGameMessage.MessageTypes type in Enum.GetValues(typeof(StartOfGameMessage.MessageTypes)))
		{
			string name = type.ToString();
			
			// Only the group for this message's type stays active; all the others are hidden.
			bool value = (startOfGameMessage.MessageType == type);
			this.cachedTransforms[name].gameObject.SetActive(value);
			
			if (value) {
				this.titleLabels[type].text = startOfGameMessage.LocalizedTitle;
				this.descriptionLabels[type].text = startOfGameMessage.LocalizedDescription;
				
				this.buttonLabel.text = startOfGameMessage.LocalizedButtonText;
				
				switch (startOfGameMessage.MessageType)
				{
					case StartOfGameMessage.MessageTypes.Message:
						// The message group is shifted up by half the description's printed
						// height; for example, 60-high text moves it to y 30.
						this.cachedTransforms["Message"].localPosition = new Vector3(0f, (this.descriptionLabels[type].printedSize.y * 0.5f), 0f);
						break;
					case StartOfGameMessage.MessageTypes.Objects:
						switch (startOfGameMessage.ObjectType)
						{
							case StartOfGameMessage.ObjectTypes.Items:
								this.UpdateItems((startOfGameMessage.Items));
								break;
							case StartOfGameMessage.ObjectTypes.ThemePackItems:
								this.UpdateItems((startOfGameMessage.ThemeEventItems));
								break;
							case StartOfGameMessage.ObjectTypes.StarterPack:
								// Find returns the starter pack whose ID matches the message, and
								// its Reward is read directly.
								this.UpdateRewards(Manager<StarterPackManager>.Instance.StarterPacks.Find(delegate(StarterPack p) { return (p.ID == startOfGameMessage.StarterPackID); }).Reward);
								break;
						}
						break;
					case StartOfGameMessage.MessageTypes.Prefab:
						// Existing prefab children are hidden and detached from PrefabHolder
						// before the new instances are added.
						for (int i = 0; i < this.cachedTransforms["PrefabHolder"].childCount; i--, i++) {
                            this.cachedTransforms["PrefabHolder"].GetChild(i).gameObject.SetActive(false);

                            this.cachedTransforms["PrefabHolder"].GetChild(i).parent = null;
						}
						
						// The foreground prefab is added before the background one; AddObject
						// skips null instances.
						this.AddObject(startOfGameMessage.PrefabInstance, startOfGameMessage.PrefabSettings);
						this.AddObject(startOfGameMessage.BackgroundPrefabInstance, startOfGameMessage.BackgroundPrefabSettings);
						break;
				}
			}
		}
		
		// The disabled overlays cover Next and Previous at the ends of the list.
		this.cachedTransforms["NextDisabled"].gameObject.SetActive(!this.HasNextPage);
		this.cachedTransforms["PreviousDisabled"].gameObject.SetActive(!this.HasPreviousPage);
	}
    private void AddObject(Transform prefabInstance, TransformData transformData)
    {
        if (prefabInstance != null)
        {
            prefabInstance.parent = this.cachedTransforms["PrefabHolder"];
            // The local transform comes from the message's settings, and the layer is set before
            // the instance is shown.
            prefabInstance.SetLocal(transformData, false);

            SetLayer(prefabInstance.gameObject);
            prefabInstance.gameObject.SetActive(true);
        }
    }

	public void Next()
	{
		// Moves past either end are ignored, so currentPage stays within the list.
		if (this.HasNextPage) {
			++this.currentPage;
			
			this.UpdateInformation(Manager<StartOfGameMessageManager>.Instance.ActiveStartOfGameMessages[this.currentPage]);
		}
	}
	
	public void Previous()
	{
		if (this.HasPreviousPage) {
			--this.currentPage;
			
			this.UpdateInformation(Manager<StartOfGameMessageManager>.Instance.ActiveStartOfGameMessages[this.currentPage]);
		}
	}
	
	public void Continue()
	{
		StartOfGameMessage startOfGameMessage = Manager<StartOfGameMessageManager>.Instance.ActiveStartOfGameMessages[this.currentPage];
		
		switch (startOfGameMessage.ButtonType)
		{
			// The tab buttons only set up the InventoryPopup; only the default case closes this
			// popup here.
			case StartOfGameMessage.ButtonTypes.SubscriptionTab:
				Manager<MenuManager>.Instance.Get<Popup>("InventoryPopup").As<InventoryPopup>().StartTab = InventoryPopup.TabPaths.SubscriptionTab;
				break;
			case StartOfGameMessage.ButtonTypes.CatalogueTab:
				Manager<MenuManager>.Instance.Get<Popup>("InventoryPopup").As<InventoryPopup>().GoToCatalogueCategory(startOfGameMessage.ItemCategory);
				break;
			case StartOfGameMessage.ButtonTypes.OutfitTab:
				Manager<MenuManager>.Instance.Get<Popup>("InventoryPopup").As<InventoryPopup>().GoToOutfitCategory(startOfGameMessage.ItemCategory);
				break;
			default:
				this.Close();
				break;
		}
			
		// A Continue button dismisses all remaining messages, while any other button removes only
		// the current one.
		if (startOfGameMessage.ButtonType != StartOfGameMessage.ButtonTypes.Continue) {
			Manager<StartOfGameMessageManager>.Instance.ActiveStartOfGameMessages.RemoveAt(this.currentPage);
		} else {
			Manager<StartOfGameMessageManager>.Instance.ActiveStartOfGameMessages.Clear();
		}
	}
	#endregion
}
