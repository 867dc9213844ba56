/*
 * Runs the world map view: it owns a lazily created map camera and places floaters over NPCs, the
 * player and structures. Enable and UpdateFocus hand the camera a focus point and target world.
 * UpdateContent then rebuilds the markers and resets that focus to zero and the main world, so a
 * focus applies to one opening only. NPC and player floaters are created once and repositioned on
 * later updates, and name banners are created in Initialize and only shown or hidden. READ
 * floaters are rebuilt by UpdateStructures and released on Disable. Structures with a GameEvent
 * set, other than the silo, show their enhancer banner instead.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldMapMenu : Menu {
	[SerializeField] private GameObject worldMapCameraPrefab;

    /// <summary>
    /// Creates the camera from the prefab on first access, and again if the cached one has been
    /// destroyed, since Unity objects compare equal to null once destroyed.
    /// </summary>
    public WorldMapCamera WorldMapCamera {
        get {
            if (worldMapCamera == null) {
                worldMapCamera = Instantiate(worldMapCameraPrefab).GetComponent<WorldMapCamera>();
            }
            return worldMapCamera;
        }
    }

	[SerializeField] private Object readObject;

	private Vector3 focusedPosition = Vector3.zero;

	private WorldMapCamera worldMapCamera;
	private WorldMapButton worldMapButton;

	private World3D.Worlds targetWorld = World3D.Worlds.World;

	private List<ButtonFloater> readFloaters = new List<ButtonFloater>();
	private List<FloaterObject> nameBannerFloaters = new List<FloaterObject>();

	private Dictionary<NPC.NPCType, WorldMapButtonFloater> worldMapFloaters = new Dictionary<NPC.NPCType, WorldMapButtonFloater>();
    private WorldMapButtonFloater playerFloater;

    public WorldMapButton WorldMapButton {
        get { return worldMapButton; }
    }

	public override void InitializeBase() {
		base.InitializeBase();

		worldMapButton = CachedTransform.FindChild("Anchor_BottomLeft/WorldMapButton").GetComponent<WorldMapButton>();
	}

	/// <summary>
	/// The camera is focused before the base Enable, and the markers are rebuilt after it.
	/// </summary>
	public override void Enable() {
		WorldMapCamera.UpdateCamera(true, focusedPosition, targetWorld);

		base.Enable();

		UpdateContent();
	}

	public void UpdateContent() {
		UpdateMap();

		Manager<MenuManager>.Instance.FloaterObjects.Enable();

		WorldMapCamera.UpdateDragCamera();

		focusedPosition = Vector3.zero;
		targetWorld = World3D.Worlds.World;
	}

    protected override void Initialize() {
        base.Initialize();

        foreach (Structure structure in Manager<GameManager>.Instance.StructureSystem.Objects) {
			if (structure.Data.ShowNameBanner) {
				// Only structures present when Initialize runs get a banner; the key is built from
				// the ID, e.g. ID 12 gives NameBanner_12.
				nameBannerFloaters.Add(Manager<MenuManager>.Instance.FloaterObjects.Add(FloaterObjects.FloaterTypes.NameBannerFloater, "NameBanner_" + structure.ID, structure, structure.CenterPosition));
			}
        }
    }

	public override void Disable() {
		base.Disable();

		UpdateEnhancersBanners(false);

        readFloaters.Clear(f => Manager<MenuManager>.Instance.FloaterObjects.Remove(f));

		WorldMapCamera.UpdateCamera(false, Vector3.zero, World3D.Worlds.World);
	}

	public void UpdateFocus(Vector3 focusedPosition, World3D.Worlds targetWorld) {
		this.focusedPosition = focusedPosition;
		this.targetWorld = targetWorld;

		// While the menu is closed the focus is only stored, and Enable applies it the next time
		// the menu opens.
		if (Enabled) {
			WorldMapCamera.UpdateCamera(true, focusedPosition, targetWorld);

			UpdateContent();
		} else {
			Manager<MenuManager>.Instance.WorldMapMenu.WorldMapButton.ZoomIn();
		}
	}

	private void UpdateMap() {
		UpdateNPCs();

        // The player marker is only placed while the player is outside and the main world is
        // viewed.
        if (Manager<GameManager>.Instance.Player.Outside && targetWorld == World3D.Worlds.World) {
            UpdatePlayer();
        }
        
		UpdateStructures();
	}

	private void UpdateNPCs() {
        // The NPC list is copied before filtering; only main NPCs and givers of an active quest
        // tree get markers.
        foreach (NPC npc in new List<NPC>(Manager<GameManager>.Instance.NPCs.Values).FindAll((NPC n) => n.Role == NPC.NPCRole.Main || Manager<QuestManager>.Instance.ActiveQuestTrees.Find((t) => t.QuestGiver == n.npcType) != null)) {
			if (!npc.gameObject.activeSelf) {
				continue;
			}
			Entity marker = npc;

			// An NPC in another world is marked on the main map at the structure leading to its
			// home world; on any other map it is skipped.
			if (npc.World3D.World != targetWorld) {
				marker = (targetWorld == World3D.Worlds.World) ? Manager<GameManager>.Instance.StructureSystem.Objects.Find((s) => s.Data.TargetWorld == npc.HomeWorldType) : null;
			}

			if (marker == null) {
				continue;
			}

			// There is one floater per NPC type, created on the first marker found; later passes
			// only move it to the current marker's position.
			if (!worldMapFloaters.ContainsKey(npc.npcType)) {
                worldMapFloaters.Add(npc.npcType, marker.FloaterData.Add(FloaterObjects.FloaterTypes.WorldMapButtonFloater, npc.LocalizedDisplayName, ButtonFloater.ButtonFloaterTypes.Action, false) as WorldMapButtonFloater);
				worldMapFloaters[npc.npcType].SetNPC(npc);
			} else {
				worldMapFloaters[npc.npcType].UpdateFloater(npc, marker.CachedTransform.position);
                worldMapFloaters[npc.npcType].UpdateNPC();
			}
		}
	}

    private void UpdatePlayer() {
        if (playerFloater == null) {
            playerFloater = Manager<GameManager>.Instance.Player.FloaterData.Add(FloaterObjects.FloaterTypes.WorldMapButtonFloater, "Player", ButtonFloater.ButtonFloaterTypes.Action, false) as WorldMapButtonFloater;
            playerFloater.SetPlayer();
        } else {
            playerFloater.UpdateFloater(Manager<GameManager>.Instance.Player, Manager<GameManager>.Instance.Player.CachedTransform.position);
            playerFloater.UpdatePlayer();
        }
    }

	public void UpdateStructures() {
		UpdateEnhancersBanners(true);

		// Every name banner is hidden and every READ floater released first, so AddStructure
		// decides afresh for each structure what to show.
		nameBannerFloaters.HandleAction(f => f.HideObject());
		readFloaters.Clear(f => Manager<MenuManager>.Instance.FloaterObjects.Remove(f));

		foreach (Structure structure in Manager<GameManager>.Instance.StructureSystem.Objects) {
			AddStructure(structure);
		}
	}

	public void UpdateEnhancersBanners(bool isEnabled) {
		for (int i = 0; i < Manager<MenuManager>.Instance.FloaterObjects.ActiveObjects.Count; i++) {
			if (Manager<MenuManager>.Instance.FloaterObjects.ActiveObjects[i].Type == FloaterObjects.FloaterTypes.EnhancersProgressBarFloater) {
				// Only enhancer banners attached to a structure or to a note sign are toggled.
				if (Manager<MenuManager>.Instance.FloaterObjects.ActiveObjects[i].Entity.Structure != null || Manager<MenuManager>.Instance.FloaterObjects.ActiveObjects[i].Entity.Category == Entity.Categories.NoteSign) {
					((EnhancersProgressBarFloater)Manager<MenuManager>.Instance.FloaterObjects.ActiveObjects[i]).UpdateBanner(isEnabled);
				}
			}
		}
	}

	public void AddStructure(Structure structure) {
		FloaterObject nameBanner = nameBannerFloaters.Find(f => f.Entity == structure);

		if (nameBanner != null) {
			nameBanner.HideObject();
		}

		// The silo always takes this branch, even while an event runs on it.
		if (structure.GameEvent == null || structure.Data.Type == StructureData.Types.Silo) {
			if (structure.IsUnlockable || structure.IsUpgradable || structure.Data.Type == StructureData.Types.Silo) {
				// The READ button goes on the structure's note sign if it has one, otherwise on
				// the structure itself when its Property is Read.
				Entity target = structure.NoteSign != null ? (Entity)structure.NoteSign : (structure.Property == Entity.Properties.Read ? (Entity)structure : null);

				// Skips targets that already have a READ floater, so repeated calls never add a
				// second one.
				if (target != null && readFloaters.Find(f => f.Entity == target) == null) {
					readFloaters.Add(Manager<MenuManager>.Instance.FloaterObjects.AddInteractionButton("READ", FloaterObjects.FloaterTypes.AnimatedButtonFloater, false));
					((AnimatedButtonFloater)readFloaters.Last()).AddInteractionObject(readObject);
					readFloaters.Last().UpdateFloater(target, target.CenterPosition);
					readFloaters.Last().TargetUI = FloaterObject.TargetUIs.WorldMapMenu;
				}
			} else {
				// A structure with nothing to unlock or upgrade shows its name banner instead.
				if (structure.Data.ShowNameBanner && nameBanner != null) {
					nameBanner.ShowObject();
				}
			}
		} else {
			((TimeEvent)structure.GameEvent).EnhancersProgressBarFloater.UpdateBanner(true);
		}
	}

	public void RemoveStructure(Structure structure) {
		// Uses the same target rule as AddStructure, so the floater it added is found.
		Entity target = structure.NoteSign != null ? (Entity)structure.NoteSign : (structure.Property == Entity.Properties.Read ? (Entity)structure : null);
		ButtonFloater readFloater = readFloaters.Find(f => f.Entity == target);

		if (readFloater != null) {
			readFloaters.Remove(readFloater);

			Manager<MenuManager>.Instance.FloaterObjects.Remove(readFloater);

			// As in AddStructure, the name banner comes back only while no upgrade event runs.
			if (structure.GameEvent == null) {
				ShowNameBanner(structure);
			}
		}
	}

	public void ShowNameBanner(Structure structure) {
		FloaterObject nameBanner = nameBannerFloaters.Find(f => f.Entity == structure);

		if (nameBanner != null) {
			nameBanner.ShowObject();
		}
	}

	public void HideNameBanner(Structure structure) {
		FloaterObject nameBanner = nameBannerFloaters.Find(f => f.Entity == structure);

		if (nameBanner != null) {
			nameBanner.HideObject();
		}
	}
}
