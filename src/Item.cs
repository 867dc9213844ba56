using UnityEngine;
using System.Collections;

/// <summary>
/// An item: a world object that can be picked up, stored in a collection, equipped, bought or
/// placed. Its data lives in ItemData; CurrentStage is the selected stage with the Item*Data
/// classes (information, store, inventory, world, equipment, ...).
/// </summary>
public class Item : Entity
{
	[SerializeField]
	private ItemData data = new ItemData();

	private bool isResourceComponent;
	private bool isSelected;
	private bool informationToggled;
	private Currency.Types selectedCurrency = Currency.Types.Gems;
	private GameObject appearance;
	private AnimateObject itemAnimation;

	#region Properties
	public ItemData Data { get { return data; } }

	public ItemStageData CurrentStage { get { return data.SelectedStage; } }

	/// <summary>
	/// True for the template instance held by the item resources rather than an owned copy.
	/// </summary>
	public bool IsResourceComponent { get { return isResourceComponent; } set { isResourceComponent = value; } }

	/// <summary>
	/// The resource entry of this item's ID.
	/// </summary>
	public ObjectResourceData<Item> Resource { get { return Manager<GameManager>.Instance.ItemSystem.Resources.Objects[ID]; } }

	/// <summary>
	/// A purchasable template standing in the quick inventory, bought on use.
	/// </summary>
	public bool IsQuickPurchasable { get { return isResourceComponent && data.IsPurchasable(false, true, true, false); } }

	public bool IsSelected { get { return isSelected; } set { isSelected = value; } }
	public bool InformationToggled { get { return informationToggled; } set { informationToggled = value; } }
	public Currency.Types SelectedCurrency { get { return selectedCurrency; } set { selectedCurrency = value; } }

	/// <summary>
	/// The catalogue price in the selected currency.
	/// </summary>
	public int SelectedAmount { get { return selectedCurrency == Currency.Types.Gems ? CurrentStage.StoreData.ProcessedCatalogueGemPrice : CurrentStage.StoreData.ProcessedStorePearlPrice; } }

	public CatalogueCategory LinkedCatalogueCategory { get { return CurrentStage.StoreData.LinkedCatalogueCategory; } }
	public CatalogueCategory LinkedOutfitCategory { get { return CurrentStage.StoreData.LinkedOutfitCategory; } }

	/// <summary>
	/// Folder of the item's appearance prefab, by category.
	/// </summary>
	public string AssetPath { get { return string.Format("Prefabs/Items/{0}", Path); } }

	/// <summary>
	/// Resource path of the item's data prefab.
	/// </summary>
	public string FilePath { get { return string.Format("Prefabs/ItemData/{0}", name); } }

	public string LocalizedDisplayName
	{
		get { return Manager<LocalizationManager>.Instance.FindLocalizedObject(LocalizedPath, "DisplayNames", ID, CurrentStage.InformationData.DisplayName); }
	}

	public string LocalizedDisplayNamePlural
	{
		get { return Manager<LocalizationManager>.Instance.FindLocalizedObject(LocalizedPath, "DisplayNamesPlural", ID, CurrentStage.InformationData.DisplayNamePlural); }
	}

	public string LocalizedDescription
	{
		get { return Manager<LocalizationManager>.Instance.FindLocalizedObject(LocalizedPath, "Descriptions", ID, CurrentStage.InformationData.Description); }
	}
	#endregion

	#region Overrides
	public override string GetID()
	{
		return data.ID;
	}

	public override string GetPath()
	{
		return CurrentStage.InformationData.Category.ToString();
	}

	public override string GetLocalizedPath()
	{
		if (string.IsNullOrEmpty(localizedPath))
		{
			localizedPath = string.Format("Objects/Items/{0}", Path);
		}
		return localizedPath;
	}

	public override float GetFloaterOffset()
	{
		return CurrentStage.WorldData.FloaterOffset;
	}

	protected override void Awake()
	{
		type = Types.Item;
		item = this;
		data.Initialize();
		property = data.Property;

		base.Awake();
	}

	public override void Initialize(bool fromData = false, bool storeObject = false)
	{
		base.Initialize(fromData, storeObject);

		CurrentStage.Initialize();
		property = data.Property;
	}

	/// <summary>
	/// A tool whose stamina regenerates starts its regeneration event once it is no longer full;
	/// the event then keeps refilling it.
	/// </summary>
	private void Update()
	{
		if (gameEvent == null && CurrentStage.EquipmentData != null && CurrentStage.EquipmentData.StaminaRegeneration && !CurrentStage.StaminaData.IsFull)
		{
			Manager<EventManager>.Instance.AddEvent(TimeData.DateAndTime, CurrentStage.RegenerationData.Interval, TimeEvent.TimeEventTypes.RegenerateStamina, string.Empty, this);
		}
	}

	/// <summary>
	/// Removes the item from where it is: the world, or its collection (one stack). Destroys the
	/// object when asked and nothing else holds it.
	/// </summary>
	public override void RemoveObject(bool destroy = false, bool updateObjective = false, string particleID = "", Vector3 particleOffset = default(Vector3))
	{
		ItemSystem itemSystem = Manager<GameManager>.Instance.ItemSystem;
		ItemCollection collection = data.Collection;

		if (itemSystem.Objects.Contains(this))
		{
			if (CurrentStage.WorldData.LinkedItem != null)
			{
				CurrentStage.WorldData.RemoveLinkedItem();
			}
			itemSystem.RemoveObject(this, destroy, particleID, particleOffset);
		}
		else if (collection != null && collection.Objects.Contains(this))
		{
			if (collection.RemoveObject(this, 1, updateObjective) && destroy)
			{
				Destroy(gameObject);
			}
		}
		else if (destroy)
		{
			Destroy(gameObject);
		}
		else
		{
			Disable();
		}
	}
	#endregion

	#region Methods
	/// <summary>
	/// Copies the data of the loaded prefab onto this instance.
	/// </summary>
	public void CopyData(Item original)
	{
		data.CopyData(original.Data);
		name = original.name;
		property = data.Property;
	}

	/// <summary>
	/// Puts the item's appearance prefab under this object (once) and hooks its colliders up.
	/// </summary>
	public void CreateItemAppearence()
	{
		if (appearance != null)
		{
			return;
		}

		GameObject resource = Resource.Resource;
		if (resource == null)
		{
			return;
		}

		appearance = Instantiate(resource) as GameObject;
		appearance.name = resource.name;
		appearance.transform.parent = CachedTransform;
		appearance.transform.ResetLocal();
		appearance.transform.localPosition = CurrentStage.WorldData.TransformData.Position;
		appearance.transform.localEulerAngles = CurrentStage.WorldData.TransformData.EulerAngles;
		appearance.transform.localScale = CurrentStage.WorldData.TransformData.Scale;

		if (collisionData != null)
		{
			collisionData.UpdateChilds(appearance.transform);
		}
	}

	public void UpdateMesh(MeshFilter meshFilter)
	{
		Resource.LoadMesh(meshFilter);
	}

	public void UpdateMaterials(Renderer renderer, bool hidden = false)
	{
		Resource.LoadMaterials(renderer, hidden);
	}

	public void UpdateMaterial(Renderer renderer)
	{
		Resource.LoadMaterial(renderer);
	}

	public void UpdateTexture(Material material)
	{
		Resource.LoadTexture(material);
	}

	public Animation GetAnimation()
	{
		return GetComponentInChildren<Animation>();
	}

	/// <summary>
	/// Plays an animation on the item (pick up, drop wobble, ...); it can be stopped with
	/// StopAnimation.
	/// </summary>
	public AnimateObject UpdateAnimation(string animation, AnimateObject.AnimationMode mode, GameObject animationChild, Vector3 position)
	{
		itemAnimation = GameResources.InitAnimation(animation, mode, animationChild, position, 0, this);
		return itemAnimation;
	}

	public void StopAnimation()
	{
		if (itemAnimation != null)
		{
			itemAnimation.StopAnimation();
			itemAnimation = null;
		}
	}

	/// <summary>
	/// Buys the item: the given amount goes to its collection, a store item counts as bought at
	/// its store. Returns the owned copy.
	/// </summary>
	public Item Purchase(int amount)
	{
		Item stored = Manager<GameManager>.Instance.ItemSystem.CreateStoredItem(ID, amount, false, true, true, FeedbackMessage.MessageTypes.ItemTransferred);

		if (CurrentStage.StoreData.LinkedStore != null)
		{
			CurrentStage.StoreData.LinkedStore.HandlePurchased(this);
		}

		return stored != null ? stored : this;
	}

	/// <summary>
	/// Opens the catalogue (or outfit) tab on this item.
	/// </summary>
	public void FocusInCatalogue()
	{
		InventoryPopup inventoryPopup = (InventoryPopup)Manager<MenuManager>.Instance.Get<Popup>("InventoryPopup");

		if (LinkedOutfitCategory != null)
		{
			inventoryPopup.FocusInOutfitTab(this);
		}
		else
		{
			inventoryPopup.FocusInCatalogueTab(this);
		}
	}

	/// <summary>
	/// Puts the item in the player's hand. With wield it is there at once, otherwise the equip
	/// animation plays; a held item is put away first and this one follows.
	/// </summary>
	public void Equip(bool wield = false)
	{
		Player player = Manager<GameManager>.Instance.Player;

		if (player.EquipedItem == this)
		{
			return;
		}

		if (player.EquipedItem != null)
		{
			player.ItemToEquip = this;
			player.EquipedItem.Unequip();
			return;
		}

		CurrentStage.EquipmentData.Equiped = true;
		DisableCollider();
		player.EquipItem(this, wield);
	}

	public void Unequip()
	{
		CurrentStage.EquipmentData.Equiped = false;
		Manager<GameManager>.Instance.Player.UnequipItem(this);
	}
	#endregion

	#region Save data
	protected override void SetData()
	{
		base.SetData();

		CurrentStage.WorldData.Buried = HandleData.StringToBool(false, saveData.Get("Buried"));
		CurrentStage.WorldData.SetData(saveData.GetHashtable("LinkedItem"), this);

		string eventID = saveData.Get("EventID");
		gameEventID = !string.IsNullOrEmpty(eventID) ? eventID : gameEventID;
		eventCreator = HandleData.StringToBool(false, saveData.Get("EventCreator"));
	}

	public override void AddSpecificData()
	{
		base.AddSpecificData();

		Hashtable linkedData = CurrentStage.WorldData.GetData();
		saveData.SetIf("LinkedItem", linkedData, linkedData != null);
		saveData.SetIf("Buried", CurrentStage.WorldData.Buried, CurrentStage.WorldData.Buried);
		saveData.SetIf("EventCreator", eventCreator, gameEvent != null);
		saveData.SetIf("EventID", gameEventID, gameEvent != null);
	}
	#endregion
}
