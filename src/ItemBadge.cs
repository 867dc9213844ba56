using UnityEngine;

/// <summary>
/// One slot of an item grid (inventory, cabinet, silo, sell and donate popups): the item's model
/// in "ObjectHolder/Object", its stack count in the "Stacks" label, and the "Inactive" and
/// "Selected" overlays. A badge keeps its Item while it shows as empty, so a popup can find it
/// again by item. Clicking it hands it to its owner's UpdateSelection.
/// </summary>
public class ItemBadge : UIObject
{
	/// <summary>
	/// Set on the selection-grid prefab: a click on such a badge moves its stacks back.
	/// </summary>
	[SerializeField] private bool selected;

	private int index;
	private UIObject owner;

	private Item item;
	private int stacks;
	private bool inactive;

	private Renderer cachedRenderer;
	private MeshFilter cachedMeshFilter;
	private UILabel stacksLabel;

	public Item Item
	{
		get { return item; }
	}

	/// <summary>
	/// The stacks this badge stands for; callers update the label with UpdateStacks.
	/// </summary>
	public int Stacks
	{
		get { return stacks; }
		set { stacks = value; }
	}

	/// <summary>
	/// Stacks that are not reserved for quests.
	/// </summary>
	public int EffectiveStacks
	{
		get { return item != null ? stacks - item.CurrentStage.InventoryData.QuestStacks : 0; }
	}

	public bool Free
	{
		get { return item == null; }
	}

	public bool Occupied
	{
		get { return item != null; }
	}

	public bool Selected
	{
		get { return selected; }
	}

	public override void InitializeBase()
	{
		base.InitializeBase();

		cachedTransforms.Add("ObjectHolder", CachedTransform.FindChild("ObjectHolder"));
		cachedTransforms.Add("Object", cachedTransforms["ObjectHolder"].FindChild("Object"));
		cachedTransforms.Add("Stacks", CachedTransform.FindChild("Stacks"));
		cachedTransforms.Add("Inactive", CachedTransform.FindChild("Inactive"));
		cachedTransforms.Add("Selected", CachedTransform.FindChild("Selected"));

		cachedRenderer = cachedTransforms["Object"].GetComponent<Renderer>();
		cachedMeshFilter = cachedTransforms["Object"].GetComponent<MeshFilter>();
		stacksLabel = cachedTransforms["Stacks"] != null ? cachedTransforms["Stacks"].GetComponent<UILabel>() : null;

		InitializeHeads(false);
		UpdateBadge();
	}

	/// <summary>
	/// Binds the badge to its place in the owner's grid (-1 for an information-panel badge).
	/// </summary>
	public void Initialize(int index, UIObject owner)
	{
		this.index = index;
		this.owner = owner;
	}

	/// <summary>
	/// Shows item (none when null). With useItemStacks the count is the item's own stack count,
	/// otherwise it is stacks.
	/// </summary>
	public void UpdateBadge(Item item = null, bool inactive = false, bool useItemStacks = true, int stacks = 1)
	{
		this.item = item;
		this.stacks = item == null ? 0 : (useItemStacks ? item.CurrentStage.InventoryData.Stacks : stacks);

		UpdateInformation(item != null);
		UpdateInactive(inactive);
	}

	/// <summary>
	/// Shows or hides the item's model and count; the item itself stays bound.
	/// </summary>
	public void UpdateInformation(bool isVisible)
	{
		isVisible = isVisible && item != null;

		SetActive(cachedTransforms["ObjectHolder"].gameObject, isVisible);

		if (isVisible)
		{
			cachedTransforms["Object"].SetLocal(item.CurrentStage.InventoryData.TransformData.TransformData);
			item.UpdateMesh(cachedMeshFilter);
			item.UpdateMaterials(cachedRenderer);
			UpdateHeads(item);
		}
		else
		{
			if (cachedMeshFilter != null)
			{
				cachedMeshFilter.sharedMesh = null;
			}

			UpdateHeads(null);
		}

		if (stacksLabel != null)
		{
			stacksLabel.text = isVisible && stacks > 1 ? stacks.ToString() : string.Empty;
		}
	}

	/// <summary>
	/// Writes the current count to the label; a single stack shows no number.
	/// </summary>
	public void UpdateStacks()
	{
		if (stacksLabel != null)
		{
			stacksLabel.text = item != null && stacks > 1 ? stacks.ToString() : string.Empty;
		}
	}

	/// <summary>
	/// Greys the badge out; inactive badges ignore clicks.
	/// </summary>
	public void UpdateInactive(bool isInactive)
	{
		inactive = isInactive;

		if (cachedTransforms["Inactive"] != null)
		{
			SetActive(cachedTransforms["Inactive"].gameObject, isInactive);
		}
	}

	/// <summary>
	/// Marks the badge as the selected one.
	/// </summary>
	public void UpdateSelected(bool isSelected)
	{
		selected = isSelected;

		if (cachedTransforms["Selected"] != null)
		{
			SetActive(cachedTransforms["Selected"].gameObject, isSelected);
		}
	}

	/// <summary>
	/// Empties the badge. The collection its item came from is marked changed, so the next popup
	/// that shows it fills its badges again.
	/// </summary>
	public override void Clear()
	{
		base.Clear();

		if (item != null && item.Data.Collection != null)
		{
			item.Data.Collection.Changed = true;
		}

		UpdateBadge();
	}

	/// <summary>
	/// NGUI click: an occupied, active badge is handed to the popup or tab that owns it.
	/// </summary>
	public void Select()
	{
		if (item == null || (inactive && !selected))
		{
			return;
		}

		if (owner is CollectionPopup)
		{
			((CollectionPopup)owner).UpdateSelection(this);
		}
		else if (owner is DonatePopup)
		{
			if (((DonatePopup)owner).IsCollectable(this))
			{
				((DonatePopup)owner).UpdateSelection(this);
			}
		}
		else if (owner is InventoryTab)
		{
			((InventoryTab)owner).UpdateSelection(this);
		}
	}

	private void OnClick()
	{
		Select();
	}
}
