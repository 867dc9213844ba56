using UnityEngine;
/// <summary>
/// Quick button.
/// </summary>
public class QuickButton : UIObject {
	#region Main Attributes
	/// <summary>
	/// The cached renderer.
	/// </summary>
	protected Renderer cachedRenderer;

	/// <summary>
	/// The cached mesh filter.
	/// </summary>
	protected MeshFilter cachedMeshFilter;

	/// <summary>
	/// The label.
	/// </summary>
	protected UILabel amountLabel;
	
	/// <summary>
	/// The index.
	/// </summary>
	protected int index = 0;

	/// <summary>
	/// The item.
	/// </summary>
	protected Item item;
	#endregion
	
	#region Properties
	/// <summary>
	/// Gets the index.
	/// </summary>
	/// <value>The index.</value>
	public int Index {
		get {
			return index;
		}
	}
	
	/// <summary>
	/// Gets the item.
	/// </summary>
	/// <value>The item.</value>
	public Item Item {
		get {
			return item;
		}
	}
	
	/// <summary>
	/// Gets a value indicating whether this <see cref="QuickButton"/> is free.
	/// </summary>
	/// <value><c>true</c> if free; otherwise, <c>false</c>.</value>
	public bool Free {
		get {
			// Free and Occupied are always opposites, both derived from the item.
			return  item == null;
		}
	}

	/// <summary>
	/// Gets a value indicating whether this <see cref="QuickButton"/> is occupied.
	/// </summary>
	/// <value><c>true</c> if occupied; otherwise, <c>false</c>.</value>
	public bool Occupied {
		get {
			return item != null;
		}
	}
	#endregion
	#region Main Methods
	/// <summary>
	/// Initializes the quick button.
	/// </summary>
	public override void InitializeBase() {
		base.InitializeBase();
		// Subclasses add their own children after this call and must set amountLabel, which the
		// base leaves null.
		cachedTransforms.Add("Object", CachedTransform.FindChild("ObjectHolder/Object"));
		cachedRenderer = cachedTransforms["Object"].GetComponent<Renderer>();
		cachedMeshFilter = cachedTransforms["Object"].GetComponent<MeshFilter>();
	}

	/// <summary>
	/// Initializes the button with the specified index.
	/// </summary>
	/// <param name="_index">Index.</param>
	public void Initialize(int _index) {
		index = _index;
		// Every slot starts disabled until an item arrives.
		Disable();
	}

	/// <summary>
	/// Updates the button item.
	/// </summary>
	public virtual void UpdateButton(Item _item) {
		item = _item;

		if(item != null) {
			// Each item's inventory stage supplies its own local pose for the object.
			cachedTransforms["Object"].SetLocal(item.CurrentStage.InventoryData.TransformData.TransformData);
			UpdateLabel();
			item.UpdateMesh(cachedMeshFilter);
			item.UpdateMaterials(cachedRenderer);
			Enable();
		}
		else {
			cachedTransforms["Object"].ResetLocal();
			// Needs amountLabel to be set by a subclass before an empty update.
			amountLabel.text = string.Empty;
			cachedMeshFilter.sharedMesh = null;
			Disable();
		}
	}

	/// <summary>
	/// Updates the label.
	/// </summary>
	public virtual void UpdateLabel() { }
	#endregion
}
