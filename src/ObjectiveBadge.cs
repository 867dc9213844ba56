/*
 * Shows one quest objective as a badge. The badge has a 3D preview, a type and progress label,
 * complete or incomplete markers and a view button. The preview comes from one of two sources: a
 * mesh and materials swapped onto the fixed Object child, or a pre-instantiated NPC quest head or
 * quest icon that is reparented under ObjectHolder and tracked as activeObject. InitializeBase
 * must run before UpdateBadge. The first UpdateBadge call instantiates every quest head and icon
 * once and keeps them hidden until needed. View acts on the objective and resourceItem left by the
 * last UpdateBadge, either moving the world map to a location or focusing the item in the
 * catalogue.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectiveBadge : UIObject
{
		private Objective objective;
		/// <summary>
		/// Stays -1 until Initialize assigns a slot.
		/// </summary>
		private int index = -1;
		private Renderer cachedRenderer;
		private MeshFilter cachedMeshFilter;
		/// <summary>
		/// The Object renderer's own materials, put back whenever no explicit materials are
		/// supplied and in ClearObject.
		/// </summary>
		private Material[] originalMaterials;
		private UILabel typeAmountLabel;
		/// <summary>
		/// Rotation applied to Object when no TransformData is given, turning the preview half a
		/// turn about Y.
		/// </summary>
		private Vector3 categoryAngles = new Vector3 (0f, 180f, 0f);
		/// <summary>
		/// One hidden instance per NPC type; UpdateNPC shows the matching one.
		/// </summary>
		private Dictionary<NPC.NPCType, Transform> questHeads = new Dictionary<NPC.NPCType, Transform> ();
		/// <summary>
		/// Keyed by the icon prefab's name, which is what UpdateIcon builds from the category ID.
		/// </summary>
		private Dictionary<string, Transform> questIcons = new Dictionary<string, Transform> ();
		/// <summary>
		/// Recomputed on each UpdateBadge; drives the view button and the catalogue branch of View.
		/// </summary>
		private Item resourceItem;
		/// <summary>
		/// The reparented head or icon currently visible, so ClearObject can hide it before the
		/// next preview.
		/// </summary>
		private Transform activeObject;

		public ObjectiveBadge ()
		{
		}

		public int Index {
				get {
						return index;
				}
		}

		/// <summary>
		/// Only Catch objectives skip the resource-item lookup.
		/// </summary>
		private bool CanView {
				get {
						return objective.ObjectiveType != Objective.ObjectiveTypes.Catch;
				}
		}

		/// <summary>
		/// The six excluded types point to a place in the world rather than an item, and View sends
		/// them to the world map instead of the catalogue.
		/// </summary>
		public bool HasResourceItem {
				get {
						return objective.ObjectiveType != Objective.ObjectiveTypes.Conversate
				&& objective.ObjectiveType != Objective.ObjectiveTypes.Deliver
				&& objective.ObjectiveType != Objective.ObjectiveTypes.Donate
				&& objective.ObjectiveType != Objective.ObjectiveTypes.Plough
				&& objective.ObjectiveType != Objective.ObjectiveTypes.Unlock
				&& objective.ObjectiveType != Objective.ObjectiveTypes.Upgrade;
				}
		}

		public override void InitializeBase ()
		{
				base.InitializeBase ();
				cachedTransforms.Add ("ObjectHolder", CachedTransform.FindChild ("Content/ObjectHolder"));
				cachedTransforms.Add ("Object", cachedTransforms ["ObjectHolder"].FindChild ("Object"));
				cachedTransforms.Add ("Incomplete", CachedTransform.FindChild ("Content/Incomplete"));
				cachedTransforms.Add ("Complete", CachedTransform.FindChild ("Content/Complete"));
				cachedTransforms.Add ("ViewButton", CachedTransform.FindChild ("Content/ViewButton"));
				// TypeAmount sits directly under the badge, not under Content like the other
				// children.
				typeAmountLabel = CachedTransform.FindChild ("TypeAmount").GetComponent<UILabel> ();
				cachedRenderer = cachedTransforms ["Object"].GetComponent<Renderer> ();
				cachedMeshFilter = cachedTransforms ["Object"].GetComponent<MeshFilter> ();
				// Captured before any preview changes the renderer, so it holds the prefab's own
				// materials.
				originalMaterials = cachedRenderer.sharedMaterials;
		}

		public void Initialize (int _index)
		{
				index = _index;
		}

		/// <summary>
		/// Each head is captured by OriginalTransform before reparenting and restored after it,
		/// keeping its local values; it is then rescaled for the badge. For example, a local y of
		/// 50 becomes 0.5. NPC type 0 gets an x of 0.04 and a scale divided by 125; other types get
		/// x 0 and a divisor of 100. Dictionary.Add throws if two NPCs share a type.
		/// </summary>
		private void InitializeQuestHeads ()
		{
				foreach (NPC npc in Manager<GameManager>.Instance.NPCs.Values) {
						questHeads.Add (npc.npcType, (Object.Instantiate (npc.QuestHeadPrefab) as GameObject).transform);
						OriginalTransform originalTransform = new OriginalTransform (questHeads [npc.npcType], true);
						questHeads [npc.npcType].parent = cachedTransforms ["ObjectHolder"];
						originalTransform.RestoreLocal (questHeads [npc.npcType]);
						questHeads [npc.npcType].localPosition = new Vector3 ((int)npc.npcType == 0 ? 0.04f : 0f, questHeads [npc.npcType].localPosition.y / 100f, 0f);
						questHeads [npc.npcType].localEulerAngles = Vector3.zero;
						questHeads [npc.npcType].localScale /= (int)npc.npcType == 0 ? 125 : 100;
						SetLayer (questHeads [npc.npcType].gameObject);
						questHeads [npc.npcType].gameObject.SetActive (false);
				}
		}

		private void InitializeQuestIcons ()
		{
				// Icons keep their prefab's local values except for the new parent, and stay
				// hidden until UpdateIcon selects one.
				foreach (GameObject obj in GameResources.QuestIcons.Values) {
						questIcons.Add (obj.name, (Object.Instantiate (obj) as GameObject).transform);
						questIcons [obj.name].parent = cachedTransforms ["ObjectHolder"];	
						SetLayer (questIcons [obj.name].gameObject);
						questIcons [obj.name].gameObject.SetActive (false);
				}
		}

		public void UpdateBadge (Objective objective)
		{
				this.objective = objective;

				// The emptiness checks make the instantiation happen once per badge, on the first
				// update.
				if (questHeads.IsEmpty ())
						InitializeQuestHeads ();

				if (questIcons.IsEmpty ())
						InitializeQuestIcons ();

				// A null objective, or one that is neither active nor complete, disables the badge
				// and leaves the previous preview in place.
				if (objective != null && (objective.Active || objective.Complete)) {
						// Reset first so a resource item from an earlier objective cannot leak
						// into the view button or View.
						resourceItem = null;

						if (CanView && HasResourceItem) {
								if (!string.IsNullOrEmpty (objective.RequiredObjectID))
										resourceItem = GetCatalogueItemById ();
								else if (!string.IsNullOrEmpty (objective.RequiredCategoryID))
										resourceItem = GetCatalogueItemByCategory ();
						}

						// Location-type objectives always get the button; others get it only when
						// an item was found and IsPurchasable(true) holds for it.
						cachedTransforms ["ViewButton"].gameObject.SetActive (!HasResourceItem || (resourceItem != null && resourceItem.Data.IsPurchasable (true)));

						// Hides any previous head or icon and clears the mesh before the new
						// preview is built.
						ClearObject ();
						UpdateObject ();
						typeAmountLabel.text = string.Format ("{0}  {1}", objective.LocalizedObjectiveType, objective.Ratio);
						cachedTransforms ["Incomplete"].gameObject.SetActive (!objective.Complete);
						cachedTransforms ["Complete"].gameObject.SetActive (objective.Complete);
						objective.Updated = false;
						Enable ();
				} else
						Disable ();
		}

		private Item GetCatalogueItemById ()
		{
				switch (objective.ObjectType) {
				case Entity.Types.Item:
						return Manager<GameManager>.Instance.ItemSystem.Resources.Objects [objective.RequiredObjectID].Component;
				case Entity.Types.Plant:
						return Manager<GameManager>.Instance.PlantSystem.Resources.Objects [objective.RequiredObjectID].Component.ResourceItem;
				default:
						return null;
				}
		}

		/// <summary>
		/// A path containing Outfit is looked up among outfit categories, any other path among
		/// catalogue categories; the result is the category's first item, or null when no category
		/// matches.
		/// </summary>
		private Item GetCatalogueItemByCategory ()
		{
				string path = objective.RequiredCategoryPath;

				if (string.IsNullOrEmpty (path))
						return null;

				CatalogueCategory catalogueCategory = null;

				if (path.Contains ("Outfit"))
						catalogueCategory = ((InventoryPopup)Manager<MenuManager>.Instance.Get<Popup> ("InventoryPopup")).GetOutfitCategory (new ItemCategoryData (path));
				else
						catalogueCategory = ((InventoryPopup)Manager<MenuManager>.Instance.Get<Popup> ("InventoryPopup")).GetCatalogueCategory (new ItemCategoryData (path));

				return catalogueCategory != null ? catalogueCategory.Items.First () : null;
		}

		/// <summary>
		/// A Conversate objective shows the target's quest head first, and ID or category handling
		/// can then add a preview on top. A required object ID takes precedence over a category.
		/// </summary>
		private void UpdateObject ()
		{
				if (objective.ObjectiveType == Objective.ObjectiveTypes.Conversate)
						UpdateNPC (((ObjectiveConversate)objective).Target);

				if (HandleID ())
						return;

				if (HandleCategory ())
						return;

				ClearObject ();
		}

		/// <summary>
		/// Returns true for any non-empty ID, even when the object type matches no case, so the
		/// category is then never consulted.
		/// </summary>
		private bool HandleID ()
		{
				string id = objective.RequiredObjectID;

				if (!string.IsNullOrEmpty (id)) {
						switch (objective.ObjectType) {
						case Entity.Types.Plant:
								// Flowers, crops, weeds and stumps are drawn as their final growth
								// mesh on the Object child; trees instead show the objective's
								// RequiredGameObject placed with the final stage's transform.
								switch (Manager<GameManager>.Instance.PlantSystem.Resources.Objects [id].Component.Data.Category) {
								case PlantData.Categories.Flower:
								case PlantData.Categories.Crop:
								case PlantData.Categories.Weed:
								case PlantData.Categories.TreeStump:
										UpdateObject (Manager<GameManager>.Instance.PlantSystem.Resources.Objects [id].Component.LastStage.TransformData,
												Manager<GameManager>.Instance.PlantSystem.Resources.Objects [id].Component.LastStage.GrowthMesh,
												Manager<GameManager>.Instance.PlantSystem.Resources.Objects [id].GetMaterials ());
										break;
								case PlantData.Categories.Tree:
										UpdateObject (Manager<GameManager>.Instance.PlantSystem.Resources.Objects [id].Component.LastStage.TransformData, objective.RequiredGameObject);
										break;
								}

								break;
						case Entity.Types.Item:
								UpdateObject (Manager<GameManager>.Instance.ItemSystem.Resources.Objects [id].Component.CurrentStage.InventoryData.TransformData.TransformData, Manager<GameManager>.Instance.ItemSystem.Resources.Objects [id].Component);
								break;
						case Entity.Types.Structure:
								Structure structure = Manager<GameManager>.Instance.StructureSystem.Objects.Find (o => o.ID == id);
								// Structures are placed with the next stage's transform when one
								// exists, so an upgrade shows what it becomes.
								UpdateObject (structure.NextStage != null ? structure.NextStage.TransformData : structure.CurrentStage.TransformData, objective.RequiredGameObject);
								break;
						}

						return true;
				}

				return false;
		}

		private bool HandleCategory ()
		{
				string categoryId = objective.RequiredCategoryID;

				if (!string.IsNullOrEmpty (categoryId)) {
						// A known category shows its shared transform; any other category ID falls
						// back to a quest icon.
						if (GameResources.Categories.ContainsKey (categoryId))
								UpdateObject (null, GameResources.Categories [categoryId]);
						else 
								UpdateIcon (categoryId);
				}

				return true;
		}

		/// <summary>
		/// Prefixes the ID with the objective type for Destroy, Evolve, Cut and Harvest; for
		/// example, Destroy with category Rock looks up DestroyRock. Other types use the bare ID,
		/// and an unknown key passes null, which leaves nothing shown.
		/// </summary>
		private void UpdateIcon (string id)
		{
				switch (objective.ObjectiveType) {
				case Objective.ObjectiveTypes.Destroy:
						id = "Destroy" + id;
						break;
				case Objective.ObjectiveTypes.Evolve:
						id = "Evolve" + id;
						break;
				case Objective.ObjectiveTypes.Cut:
						id = "Cut" + id;
						break;
				case Objective.ObjectiveTypes.Harvest:
						id = "Harvest" + id;
						break;
				}

				UpdateObject (null, questIcons.ContainsKey (id) ? questIcons [id] : null);
		}

		private void UpdateObject (TransformData transformData, Mesh mesh, params Material[] materials)
		{
				if (transformData != null)
						cachedTransforms ["Object"].SetLocal (transformData);
				else {
						cachedTransforms ["Object"].ResetLocal ();
						cachedTransforms ["Object"].localEulerAngles = categoryAngles;
				}

				// Falls back to the original materials when materials is not IsFilled.
				cachedRenderer.sharedMaterials = materials.IsFilled () ? materials : originalMaterials;
				cachedMeshFilter.sharedMesh = mesh;
		}

		private void UpdateObject (TransformData transformData, Item item)
		{
				if (transformData != null)
						cachedTransforms ["Object"].SetLocal (transformData);
				else {
						cachedTransforms ["Object"].ResetLocal ();
						cachedTransforms ["Object"].localEulerAngles = categoryAngles;
				}

				// The item applies its own mesh and materials to the shared filter and renderer.
				item.UpdateMesh (cachedMeshFilter);
				item.UpdateMaterials (cachedRenderer);
		}

		private void UpdateObject (TransformData transformData, Transform targetTransform)
		{
				// A null target leaves the preview empty and activeObject unchanged.
				if (targetTransform != null) {
						targetTransform.parent = cachedTransforms ["ObjectHolder"];

						if (transformData != null)
								targetTransform.SetLocal (transformData);	
						else
								targetTransform.ResetLocal ();

						activeObject = targetTransform;
						SetLayer (activeObject.gameObject);
						activeObject.gameObject.SetActive (true);
				}
		}

		private void ClearObject ()
		{
				cachedTransforms ["Object"].ResetLocal ();
				cachedRenderer.sharedMaterials = originalMaterials;
				cachedMeshFilter.sharedMesh = null;

				if (activeObject != null) {
						activeObject.gameObject.SetActive (false);
						activeObject = null;
				}
		}

		private void UpdateNPC (NPC.NPCType npcType)
		{
				// The head for npcType must already be in questHeads; the dictionary indexer
				// throws otherwise.
				activeObject = questHeads [npcType];
				SetLayer (activeObject.gameObject);
				activeObject.gameObject.SetActive (true);
		}

		public void View ()
		{
				Vector3 objectivePosition = Vector3.zero;
				World3D.Worlds world = World3D.Worlds.World;
				NPC npc = null;

				// Conversate and Deliver focus the NPC in the player's current world when they
				// share it. An NPC in the main World is focused in the main World at its own
				// position. An NPC in any other world is found through the main-World structure
				// whose TargetWorld is that world. Donate targets the MUSEUM structure, Plough a
				// fixed map point, and Upgrade or Unlock the structure whose ID matches the
				// objective.
				switch (objective.ObjectiveType) {
				case Objective.ObjectiveTypes.Conversate:
						npc = Manager<GameManager>.Instance.GetNPC (((ObjectiveConversate)objective).Target);
						world = npc.World3D.World == Manager<GameManager>.Instance.Player.World3D.World ? npc.World3D.World : World3D.Worlds.World;
						objectivePosition = npc.World3D.World == Manager<GameManager>.Instance.Player.World3D.World || npc.World3D.World == World3D.Worlds.World ? npc.CachedTransform.position : Manager<GameManager>.Instance.StructureSystem.Objects.Find (s => s.Data.TargetWorld == npc.World3D.World).CachedTransform.position;
						break;
				case Objective.ObjectiveTypes.Deliver:
						npc = Manager<GameManager>.Instance.GetNPC (((ObjectiveDeliver)objective).Target);
						world = npc.World3D.World == Manager<GameManager>.Instance.Player.World3D.World ? npc.World3D.World : World3D.Worlds.World;
						objectivePosition = npc.World3D.World == Manager<GameManager>.Instance.Player.World3D.World || npc.World3D.World == World3D.Worlds.World ? npc.CachedTransform.position : Manager<GameManager>.Instance.StructureSystem.Objects.Find (s => s.Data.TargetWorld == npc.World3D.World).CachedTransform.position;
						break;
				case Objective.ObjectiveTypes.Donate:
						objectivePosition = Manager<GameManager>.Instance.StructureSystem.Objects.Find (s => s.ID == "MUSEUM").CachedTransform.position;
						break;
				case Objective.ObjectiveTypes.Plough:
						objectivePosition = new Vector3 (64f, 0, 23);
						break;
				case Objective.ObjectiveTypes.Upgrade:
				case Objective.ObjectiveTypes.Unlock:
						objectivePosition = Manager<GameManager>.Instance.StructureSystem.Objects.Find (s => s.ID == objective.ID).CachedTransform.position;
						break;
				default:
						if (resourceItem != null)
								resourceItem.FocusInCatalogue ();

						break;
				}

				// Only location-type objectives close the current popup and move the world map;
				// item objectives were already handled through FocusInCatalogue.
				if (!HasResourceItem) {
						Manager<MenuManager>.Instance.Popups.Current.Close ();
						Manager<MenuManager>.Instance.WorldMapMenu.UpdateFocus (objectivePosition, world);
				}
		}
}
