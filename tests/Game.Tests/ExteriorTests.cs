/*
 * Plays the exterior map end to end through the in-game menus, popups, floaters, simulated keys
 * and Host stepping. Each fact begins with StartPlaying, then asserts on what the managers report:
 * currencies, XP, inventory, silo stacks and the timed events of structures. The helpers Tool,
 * Equip, BuildBakery, PickUpShell and BugCaughtPopup bring the facts to shared starting points;
 * BuildBakery and BugCaughtPopup are internal, so other classes in the assembly can call them.
 * Waits are mostly RunUntil or RunThrough predicates, while Host.Run and Host.RunSeconds advance a
 * set span.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// From the program's start and the end of the intro, on the exterior's object map: the world map,
/// the net's quick equipment and refill, catching a bug and sharing it, fishing with bait and the
/// caught fish's exhibit, building and upgrading the bakery and speeding it up, harvesting into the
/// silo and building it from its popup, the quick inventory, selling, the catalogue and clearing a
/// blockage through its puzzle.
/// </summary>
public class ExteriorTests : GameTest
{
	/// <summary>
	/// The scene's caught-bug popup.
	/// </summary>
	internal static BugCaughtPopup BugCaughtPopup()
	{
		// The popup is looked up by its name string, and the cast throws if the popup with that
		// name is of another type.
		return (BugCaughtPopup)Menus.Get<Popup>("BugCaughtPopup");
	}

	/// <summary>
	/// Starts a new game and plays the intro through.
	/// </summary>
	private static void StartPlaying()
	{
		// The order is fixed: the owned game starts, play begins, and the intro runs to its end.
		// Every fact in this class calls this helper first.
		StartOwned();
		Play();
		PlayIntro();
	}

	[Fact]
	public void WorldMapButtonShowsTheMapOverThePlayerAndEscapeLeavesIt()
	{
		StartPlaying();

		// ZoomIn is called directly on the component found by its hierarchy path, with no click.
		// If the path stops matching the menu, Find returns null and GetComponent throws.
		Menus.InGameMenu.transform.Find("Anchor_BottomLeft/WorldMapButton").GetComponent<WorldMapButton>().ZoomIn();

		Assert.Same(Menus.WorldMapMenu, Menus.Menus.Current);
		Assert.False(Manager<GameManager>.Instance.CameraSystem.GameCamera.gameObject.activeSelf);
		Transform camera = Menus.WorldMapMenu.WorldMapCamera.transform;
		float distance;
		Ray view = new Ray(camera.position, camera.forward);
		// Casts the map camera's forward ray onto the ground plane y = 0. The hit point is what
		// the map is centred on, and the next two asserts compare its x and z with the player's to
		// two decimal places.
		new Plane(Vector3.up, Vector3.zero).Raycast(view, out distance);
		Assert.Equal(Player.CachedTransform.position.x, view.GetPoint(distance).x, 2);
		Assert.Equal(Player.CachedTransform.position.z, view.GetPoint(distance).z, 2);
		// The player's floater shows its "You" banner while the map is open.
		Assert.True(Player.FloaterData.Floaters["Player"].transform.Find("BannerHolder/You").gameObject.activeSelf);

		// The key is held for one step and released on the next, so the input sees both a press
		// and a release.
		Input.SetKey(KeyCode.Escape, true);
		Host.Step();
		Input.SetKey(KeyCode.Escape, false);
		Host.Step();

		Assert.Same(Menus.InGameMenu, Menus.Menus.Current);
		Assert.True(Manager<GameManager>.Instance.CameraSystem.GameCamera.gameObject.activeSelf);
		// Leaving the map turns its camera off and turns the game camera back on.
		Assert.False(camera.gameObject.activeSelf);
	}

	/// <summary>
	/// The player's tool (the new game's object map gives it).
	/// </summary>
	private static Item Tool(string id)
	{
		return Manager<GameManager>.Instance.ItemSystem.Equipment.Objects.Find(i => i.ID == id);
	}

	/// <summary>
	/// The walking keys: each walks along a diagonal of the world.
	/// </summary>
	private static readonly KeyCode[] Keys = { KeyCode.W, KeyCode.A, KeyCode.S, KeyCode.D };

	[Fact]
	public void QuickEquipmentEquipsTheNetAndItsRefillIsPaidInPearls()
	{
		StartPlaying();
		Item net = Tool("NET");
		EquipmentButton button = Menus.InGameMenu.EquipmentButton;

		// Opens the quick bar and updates equipment through the Catching action's button. The wait
		// on Updating keeps the asserts from reading the button halfway through its change.
		Menus.QuickEquipment.ToggleQuickMenu();
		Menus.QuickEquipment.FindButton(ItemEquipmentData.Actions.Catching).UpdateEquipment();
		RunUntil(() => !button.Updating);

		Assert.Same(net, Player.EquipedItem);
		Assert.Same(net, button.Item);
		Assert.False(Menus.QuickEquipment.Open);
		// The label reads current/max stamina; a fresh net shows 2/2.
		Assert.Equal("2/2", button.transform.Find("Equipment/Stamina").GetComponent<UILabel>().text);
		// Spent on two catches.
		net.CurrentStage.StaminaData.Stamina = 0;
		// Stamina was set directly, so UpdateStamina is called to redraw the label and show the
		// refill button.
		button.UpdateStamina(net);
		Assert.Equal("0/2", button.transform.Find("Equipment/Stamina").GetComponent<UILabel>().text);
		Assert.True(button.transform.Find("RefillButton").gameObject.activeSelf);
		Currency pearls = Manager<DataManager>.Instance.PlayerData.Currency.Pearls;
		int earned = pearls.Amount;
		// A refill costs one pearl and fills the stamina back to its maximum. For example, 5
		// pearls become 4, the label reads 2/2 again and the refill button hides.
		button.Refill();
		Assert.Equal(earned - 1, pearls.Amount);
		Assert.Equal("2/2", button.transform.Find("Equipment/Stamina").GetComponent<UILabel>().text);
		Assert.False(button.transform.Find("RefillButton").gameObject.activeSelf);
	}

	[Fact]
	public void NetSwungAtABugCatchesIt()
	{
		StartPlaying();
		// Number key 6 equips the tool that the swing below uses.
		Equip(KeyCode.Alpha6);
		// Logged in to Facebook from the settings, with an account no other test has saved for.
		FacebookTestHooks.SetUser(System.Guid.NewGuid().ToString("N"), "Ann Example", "ann@example.com");
		// The first Facebook connect leads to a voucher popup, and RunThrough then carries on
		// until no popup is current.
		InterfaceTests.OpenSettings().GetComponentInChildren<SettingsContent>().ConnectWithFacebook();
		((FacebookConnectPopup)Menus.Popups.Current).Connect();
		RunUntil(() => Menus.Popups.Current is VoucherRedeemedPopup);
		RunThrough(() => Menus.Popups.Current == null);
		// One pearl is added so that the one-pearl refill can always be paid, and the tool starts
		// the chase with full stamina.
		Manager<DataManager>.Instance.PlayerData.Currency.Pearls.Add(1);
		Menus.InGameMenu.EquipmentButton.Refill();
		// The target is the unfrozen bug nearest the player. Squared distance gives the same order
		// without square roots, and First throws if there is no such bug.
		Insect bug = Manager<GameManager>.Instance.InsectSystem.ActiveInsects.Where(i => !i.Frozen).OrderBy(i => (i.CachedTransform.position - Player.CachedTransform.position).sqrMagnitude).First();
		// Each step closes any message in the way, releases every walking key and then holds one
		// key for the quadrant of the flat offset to the bug. With x > 0 that key is D when z > 0
		// and S otherwise; with x <= 0 it is W or A. For example, an offset of (1, 0, -2) holds S.
		// A key is held only while the bug is more than 0.5 away, and the loop ends once the
		// player is within 0.8 and stopped; 6000 raises the wait's limit.
		RunUntil(() =>
		{
			if (Menus.Messages.Current != null)
			{
				Menus.Messages.Current.Close();
			}
			Vector3 way = bug.CachedTransform.position - Player.CachedTransform.position;
			way.y = 0f;
			foreach (KeyCode key in Keys)
			{
				Input.SetKey(key, false);
			}
			Input.SetKey(way.x > 0f ? (way.z > 0f ? KeyCode.D : KeyCode.S) : (way.z > 0f ? KeyCode.W : KeyCode.A), way.magnitude > 0.5f);
			return way.magnitude < 0.8f && !Player.IsMoving;
		}, 6000);
		// Releases the keys so the player does not keep walking into the swing.
		foreach (KeyCode key in Keys)
		{
			Input.SetKey(key, false);
		}
		int xp = Manager<LevelManager>.Instance.XP;

		Menus.InGameMenu.EquipmentButton.UseEquipment();
		RunUntil(() => Menus.Popups.Current is BugCaughtPopup);

		// The caught bug enters the inventory under the insect's name as its ID. XP rises by that
		// item's collectable XP plus one, so a collectable worth 5 XP adds 6.
		Item caught = Manager<GameManager>.Instance.ItemSystem.Inventory.Objects.Find(i => i.ID == bug.InsectName);
		Assert.Equal(xp + caught.CurrentStage.CollectableData.XP + 1, Manager<LevelManager>.Instance.XP);
		Assert.DoesNotContain(bug, Manager<GameManager>.Instance.InsectSystem.ActiveInsects);
		// The local leaderboard keeps a record under "Bug_" plus the insect name, and it must fall
		// between 0.1 and 9.
		Assert.InRange(Manager<LeaderboardManager>.Instance.GetLocalRecord("Bug_" + bug.InsectName), 0.1f, 9f);
		BugCaughtPopup().Share();
		RunUntil(() => Menus.Popups.Current is ShareMessagePopup);
		// The share title and the node ID in the posted story both come from the Open Graph data
		// looked up by the insect name.
		OpenGraphData graph = Manager<FacebookManager>.Instance.OpenGraph.FindGraphDataById(bug.InsectName);
		Assert.Equal("I caught a " + graph.Title, Menus.Popups.Current.transform.Find("Anchor_Top/PopupPanel/Content/InformationPanel/MessageContent/Title").GetComponent<UILabel>().text);
		((ShareMessagePopup)Menus.Popups.Current).Publish();
		// The screenshot goes to the account's photos, then the story of the bug's object with it.
		RunUntil(() => FB.Requests.Last().StartsWith("API POST me/") && FB.Requests.Last().Contains(":catch "));
		// The spaces around the node ID stop a longer ID with the same prefix from matching.
		Assert.Contains(" bug=" + graph.NodeId + " ", FB.Requests.Last());
	}

	/// <summary>
	/// Equips the tool of the number key's action.
	/// </summary>
	private static void Equip(KeyCode key)
	{
		// The key is pressed for one step and then released. The wait ends only when an item is
		// equipped and the equipment button has finished updating.
		Input.SetKey(key, true);
		Host.Step();
		Input.SetKey(key, false);
		RunUntil(() => Player.EquipedItem != null && !Menus.InGameMenu.EquipmentButton.Updating);
	}

	[Fact]
	public void RodCastFromTheBeachWithBaitCatchesTheBaitsFish()
	{
		StartPlaying();
		// Number key 4 equips the rod; the fishing floater below is requested for FISHINGROD.
		Equip(KeyCode.Alpha4);
		Input.SetKey(KeyCode.D, true);
		// D is held until the player's x passes 74.5, which puts the player on the beach.
		RunUntil(() => Player.CachedTransform.position.x > 74.5f);
		Input.SetKey(KeyCode.D, false);
		FloaterObject cast = Menus.FloaterObjects.GetFloater(FloaterObjects.FloaterTypes.FishingButtonFloater, "FISHINGROD", null, ButtonFloater.ButtonFloaterTypes.Equipment);
		// The cast floater has not been placed while its WorldPosition is still zero, so the wait
		// also covers its placement.
		RunUntil(() => !Player.IsMoving && cast.WorldPosition != Vector3.zero);

		cast.GetComponent<FishingButtonFloater>().Interact();
		RunUntil(() => Player.IsFishing);

		FishSystem fishing = Game.FishSystem;
		// Reeling in before anything bites catches nothing.
		cast.GetComponent<FishingButtonFloater>().Interact();
		// Reeling in straight after the cast catches nothing. Host.Run(60) then lets the scene
		// settle before the second cast.
		RunUntil(() => !Player.IsFishing);
		Assert.Equal(0, fishing.CaughtFishInSession);
		Host.Run(60);
		RunUntil(() => !Player.IsMoving && cast.WorldPosition != Vector3.zero);
		cast.GetComponent<FishingButtonFloater>().Interact();
		RunUntil(() => Player.IsFishing);
		Assert.True(fishing.Bobber.gameObject.activeSelf);
		// The bobber lands at x 76 or beyond, in the water, and the equipment button hides while
		// the player is fishing.
		Assert.True(fishing.Bobber.position.x >= 76f);
		Assert.False(Menus.InGameMenu.EquipmentButton.gameObject.activeSelf);
		// The bait bar offers the catalogue's fish food at its gem price.
		Currency gems = Manager<DataManager>.Instance.PlayerData.Currency.Gems;
		int paid = gems.Amount;
		Assert.Equal("FISH_FOOD_BASIC", Menus.QuickInventory.SelectedItem.ID);
		// Using the drop indicator's floater puts down the selected bait and costs one gem.
		Player.AreaIndicators.DropIndicator.Floater.Interact();
		Assert.Equal(paid - 1, gems.Amount);
		// Waits up to 3000 for a bite, during which the player plays the bite's idle animation.
		// The next wait ends when the catch bar reports the fish as caught; reeling in then opens
		// the popup.
		RunUntil(() => fishing.FishBiting != null, 3000);
		Assert.Equal("fishbiteidle", Player.AnimationComponent.Current);
		RunUntil(() => fishing.CatchFishBarFloater.FishCaught);
		int xp = Manager<LevelManager>.Instance.XP;

		cast.GetComponent<FishingButtonFloater>().Interact();
		RunUntil(() => Menus.Popups.Current is FishCaughtPopup);

		// The bait's fish, not the fish's own.
		Assert.Equal("STRIPE_SNAPPER", Assert.Single(Game.ItemSystem.Inventory.Objects).ID);
		Assert.Equal(1, fishing.CaughtFishInSession);
		// A Stripe snapper gives 8 XP.
		Assert.Equal(xp + 8, Manager<LevelManager>.Instance.XP);
		// The record is formatted with "F" so that it matches the popup's length label character
		// for character.
		string record = Manager<LeaderboardManager>.Instance.GetLocalRecord("Fish_STRIPE_SNAPPER").ToString("F");
		Assert.Equal(record, Menus.Popups.Current.transform.Find("Anchor_Top/PopupPanel/Content/InformationPanel/Information/Length/Label").GetComponent<UILabel>().text);
		((FishCaughtPopup)Menus.Popups.Current).Share();
		RunUntil(() => Menus.Popups.Current is ShareMessagePopup);
		Assert.Equal("I caught a Stripe snapper", Menus.Popups.Current.transform.Find("Anchor_Top/PopupPanel/Content/InformationPanel/MessageContent/Title").GetComponent<UILabel>().text);
		Menus.Popups.Current.Close();
		// After the share popup closes, the fish can be found as an entity with its item ID.
		// Interacting with it reopens the caught-fish popup, which now shows the same value as its
		// record.
		Player.InteractWithEntity(Game.EntitySystem.Objects.Find(e => e.ID == "STRIPE_SNAPPER"));
		RunUntil(() => Menus.Popups.Current is FishCaughtPopup);
		Assert.Equal(record, Menus.Popups.Current.transform.Find("Anchor_Top/PopupPanel/Content/InformationPanel/Information/Record/Label").GetComponent<UILabel>().text);
	}

	/// <summary>
	/// Walks to the bakery's sign, reads it and builds the bakery from its popup, paying its gems.
	/// </summary>
	internal static Structure BuildBakery()
	{
		// The bakery's build popup opens from its note sign, and building it starts an upgrade
		// timer. The facts below show that the build costs 5 gems.
		Structure bakery = Manager<GameManager>.Instance.StructureSystem.Objects.Find(s => s.ID == "BAKERY");
		Player.InteractWithEntity(bakery.NoteSign);
		RunUntil(() => Menus.Popups.Current is BuildPopup);
		((BuildPopup)Menus.Popups.Current).Build();
		return bakery;
	}

	[Fact]
	public void BakeryBuiltFromItsSignsPopupIsUpgradedOnceItsTimerRunsOutPearlsFinishTheNextAndItsLastStageHasNothingToRead()
	{
		StartPlaying();
		Currency gems = Manager<DataManager>.Instance.PlayerData.Currency.Gems;
		int paid = gems.Amount;

		Structure bakery = BuildBakery();

		Assert.Equal(paid - 5, gems.Amount);
		TimeEvent upgrade = (TimeEvent)bakery.GameEvent;
		Assert.Equal(TimeEvent.TimeEventTypes.Upgrade, upgrade.TimeEventType);
		// After 60 simulated seconds the timer is complete, yet the stage stays at 0. Only
		// CompleteTimer on the progress-bar floater moves the bakery to stage 1 and clears its
		// event.
		Host.RunSeconds(60f);
		RunUntil(() => upgrade.Complete);
		Assert.Equal(0, bakery.StageIndex);
		((EnhancersProgressBarFloater)bakery.FloaterData.Floaters["ENHANCERSPROGRESSBAR"]).CompleteTimer();
		Assert.Equal(1, bakery.StageIndex);
		Assert.Null(bakery.GameEvent);

		// The next upgrade also starts from the sign, through an UpgradePopup, and costs 5 more
		// gems, 10 in all.
		Player.InteractWithEntity(bakery.NoteSign);
		RunUntil(() => Menus.Popups.Current is UpgradePopup);
		((UpgradePopup)Menus.Popups.Current).Build();
		Assert.Equal(paid - 10, gems.Amount);
		upgrade = (TimeEvent)bakery.GameEvent;
		Assert.Equal(TimeEvent.TimeEventTypes.Upgrade, upgrade.TimeEventType);
		Currency pearls = Manager<DataManager>.Instance.PlayerData.Currency.Pearls;
		int earned = pearls.Amount;
		((EnhancersProgressBarFloater)bakery.FloaterData.Floaters["ENHANCERSPROGRESSBAR"]).EnhanceWithPearls();
		RunUntil(() => upgrade.Complete);
		Assert.Equal(earned - 3, pearls.Amount);

		// The last stage drops its sign: nothing is left to read.
		Player.InteractWithEntity(bakery);
		// After 60 steps the bakery is at its last stage with no sign, so interacting with it
		// opens no popup.
		Host.Run(60);
		Assert.True(bakery.LastStage);
		Assert.True(bakery.NoteSign == null);
		Assert.Null(Menus.Popups.Current);
	}

	[Fact]
	public void SpeedUpsPayForTheBakerysTimeLeft()
	{
		StartPlaying();
		Structure bakery = BuildBakery();
		// The upgrade timer that BuildBakery started is kept so the wait below can watch it.
		TimeEvent upgrade = (TimeEvent)bakery.GameEvent;
		Currency speedUps = Manager<DataManager>.Instance.PlayerData.Currency.SpeedUps;

		((EnhancersProgressBarFloater)bakery.FloaterData.Floaters["ENHANCERSPROGRESSBAR"]).EnhanceWithSpeedUps();
		RunUntil(() => upgrade.Complete);

		// Finishing with speed-ups spends all that the player holds, leaving 0.
		Assert.Equal(0, speedUps.Amount);
	}

	[Fact]
	public void BlockagePuzzlesPiecesBoughtAndPlacedStartItsClearingWhichSpeedUpsFinish()
	{
		StartPlaying();
		Currency gems = Manager<DataManager>.Instance.PlayerData.Currency.Gems;
		int paid = gems.Amount;
		Structure blockage = Game.StructureSystem.Objects.Find(s => s.ID == "BLOCKAGE");
		Player.InteractWithEntity(blockage);
		RunUntil(() => Menus.Popups.Current is PuzzlePopup);
		PuzzlePopup popup = (PuzzlePopup)Menus.Popups.Current;
		// Passing true also collects inactive pieces. The buy trigger belongs to the catalogue
		// badge inside the popup.
		PuzzleButton[] pieces = popup.GetComponentsInChildren<PuzzleButton>(true);
		UIEventTrigger buy = popup.GetComponentInChildren<CatalogueItemBadge>(true).transform.Find("Front/Active/BuyButton").GetComponent<UIEventTrigger>();

		// Removing a piece that has not been bought leaves its flag set, so PuzzlePieces[0] stays
		// true.
		pieces[0].Remove();
		Assert.True(blockage.PuzzlePieces[0]);
		// For each piece, the buy button's onClick delegates run first and the piece is removed
		// after.
		foreach (PuzzleButton piece in pieces)
		{
			EventDelegate.Execute(buy.onClick);
			piece.Remove();
		}
		// Once no piece is enabled, 9 gems have been spent in all and every flag in PuzzlePieces
		// is false.
		RunUntil(() => !pieces.Any(p => p.Enabled));
		Assert.Equal(paid - 9, gems.Amount);
		Assert.DoesNotContain(true, blockage.PuzzlePieces);
		// Continue closes the popup, makes the blockage inactive and starts its clearing as an
		// upgrade timer.
		popup.Continue();

		TimeEvent clearing = (TimeEvent)blockage.GameEvent;
		Assert.Equal(TimeEvent.TimeEventTypes.Upgrade, clearing.TimeEventType);
		Assert.True(blockage.Inactive);
		Assert.Null(Menus.Popups.Current);
		((EnhancersProgressBarFloater)blockage.FloaterData.Floaters["ENHANCERSPROGRESSBAR"]).EnhanceWithSpeedUps();
		RunUntil(() => clearing.Complete);
		// Speed-ups finish the clearing and leave none behind. The blockage is then at its last
		// stage and can no longer be interacted with.
		Assert.Equal(0, Manager<DataManager>.Instance.PlayerData.Currency.SpeedUps.Amount);
		Assert.True(blockage.LastStage);
		Assert.False(blockage.Interactable);
	}

	[Fact]
	public void RipePumpkinIsHarvestedIntoTheSiloWhosePopupOpenedAgainSellsItAndBuildsAndUpgradesItToItsLastStage()
	{
		StartPlaying();
		Plant pumpkin = Manager<GameManager>.Instance.PlantSystem.Objects.Find(p => p.ID == "PUMPKIN");
		int xp = Manager<LevelManager>.Instance.XP;

		Player.InteractWithEntity(pumpkin);
		// Harvesting the pumpkin puts two stacks into the silo and gives 3 XP, and the plant is
		// then removed from the plant system.
		RunUntil(() => Manager<GameManager>.Instance.ItemSystem.Silo.TotalStacks() == 2);

		Assert.Equal(xp + 3, Manager<LevelManager>.Instance.XP);
		RunUntil(() => !Manager<GameManager>.Instance.PlantSystem.Objects.Contains(pumpkin));
		UISlider silo = Menus.InGameMenu.transform.Find("Anchor_TopLeft/ResourceIndicatorButton/ResourceIndicatorBar/Bar").GetComponent<UISlider>();
		// The silo bar fills only after the harvest, so the wait comes before the assert that it
		// shows 0.1.
		RunUntil(() => silo.value > 0f);
		Assert.Equal(0.1f, silo.value, 3);

		ResourceIndicatorButton indicator = Menus.InGameMenu.transform.Find("Anchor_TopLeft/ResourceIndicatorButton").GetComponent<ResourceIndicatorButton>();
		// The popup is opened, closed and opened again so that the selling below runs in a
		// reopened popup.
		indicator.OpenPopup();
		Menus.Popups.Current.Close();
		indicator.OpenPopup();
		ResourcePopup popup = (ResourcePopup)Menus.Popups.Current;
		Currency gems = Manager<DataManager>.Instance.PlayerData.Currency.Gems;
		int paid = gems.Amount;
		// Every occupied badge is selected before Sell. Selling the two stacks empties the silo
		// and brings in 4 gems.
		foreach (ItemBadge badge in popup.transform.Find("Anchor_Top/PopupPanel/Content/ItemGrid").GetComponentsInChildren<ItemBadge>().Where(b => b.Occupied))
		{
			badge.Select();
		}
		popup.Sell();
		Assert.Equal(0, Game.ItemSystem.Silo.TotalStacks());
		Assert.Equal(paid + 4, gems.Amount);
		// Building the silo costs 3 gems, so the balance goes from paid + 4 to paid + 1.
		popup.Upgrade();
		((BuildPopup)Menus.Popups.Current).Build();
		Structure building = Game.StructureSystem.Objects.Find(s => s.ID == "SILO");
		TimeEvent upgrade = (TimeEvent)building.GameEvent;
		Assert.Equal(TimeEvent.TimeEventTypes.Upgrade, upgrade.TimeEventType);
		Assert.Equal(paid + 1, gems.Amount);
		((EnhancersProgressBarFloater)building.FloaterData.Floaters["ENHANCERSPROGRESSBAR"]).EnhanceWithSpeedUps();
		RunUntil(() => upgrade.Complete);
		Assert.Equal(0, Manager<DataManager>.Instance.PlayerData.Currency.SpeedUps.Amount);
		// The first upgrade raises the silo to 40 stacks.
		Assert.Equal(40, Game.ItemSystem.Silo.MaxStacks);

		Player.InteractWithEntity(building);
		RunUntil(() => Menus.Popups.Current is ResourcePopup);
		// The popup reference kept from before is used again, so the interaction reopens that same
		// popup.
		popup.Upgrade();
		((UpgradePopup)Menus.Popups.Current).Build();
		upgrade = (TimeEvent)building.GameEvent;
		Currency pearls = Manager<DataManager>.Instance.PlayerData.Currency.Pearls;
		int earned = pearls.Amount;
		((EnhancersProgressBarFloater)building.FloaterData.Floaters["ENHANCERSPROGRESSBAR"]).EnhanceWithPearls();
		RunUntil(() => upgrade.Complete);
		// The second upgrade is finished with 3 pearls and raises the silo to 60 stacks.
		Assert.Equal(earned - 3, pearls.Amount);
		Assert.Equal(60, Game.ItemSystem.Silo.MaxStacks);

		Player.InteractWithEntity(building);
		RunUntil(() => Menus.Popups.Current is ResourcePopup);
		// At the last stage the silo's upgrade panel is hidden, and closing the popup leaves no
		// popup current.
		Assert.False(popup.transform.Find("Anchor_Top/PopupPanel/Content/IndicationPanel/SiloUpgrade").gameObject.activeSelf);
		popup.Close();
		Assert.Null(Menus.Popups.Current);
	}

	/// <summary>
	/// Walks to the shell in the grass and picks it up.
	/// </summary>
	private static Item PickUpShell()
	{
		ItemSystem items = Manager<GameManager>.Instance.ItemSystem;
		// Finds the first item with ID SHELL among the items in the world. The wait ends only when
		// that shell is in the inventory and the player is idle and active again.
		Item shell = items.Objects.Find(i => i.ID == "SHELL");
		Player.InteractWithEntity(shell);
		RunUntil(() => items.Inventory.Objects.Contains(shell) && Player.Mode == Character.Modes.Idle && !Player.IsInactive);
		return shell;
	}

	[Fact]
	public void QuickInventoryDropsThePickedUpShellInFrontOfThePlayer()
	{
		StartPlaying();
		ItemSystem items = Manager<GameManager>.Instance.ItemSystem;
		Item shell = PickUpShell();
		QuickInventory quick = Menus.QuickInventory;

		// The first press only clears the drop filter the bar tried to open on by itself while
		// the inventory was empty.
		quick.ToggleQuickMenu();
		// After the second toggle the bar is open on the Dropping filter with the shell selected.
		quick.ToggleQuickMenu();

		Assert.True(quick.Open);
		Assert.Equal(QuickInventory.FilterTypes.Dropping, quick.FilterType);
		Assert.Same(shell, quick.SelectedItem);
		// Waits for the drop indicator to pick its spot and stores the spot before the drop.
		RunUntil(() => Player.AreaIndicators.DropIndicator.TargetArea != Vector3.zero);
		Vector3 spot = Player.AreaIndicators.DropIndicator.TargetArea;
		quick.UseSelection();
		RunUntil(() => items.Objects.Contains(shell) && !Player.IsInactive);
		Assert.DoesNotContain(shell, items.Inventory.Objects);
		// The dropped shell lands exactly on the stored spot's x and z, is back among the world's
		// items and is out of the inventory.
		Assert.Equal(spot.x, shell.CachedTransform.position.x);
		Assert.Equal(spot.z, shell.CachedTransform.position.z);
	}

	[Fact]
	public void ShellSoldToTheLlamaIsPaidInGemsFromHerPopupOpenedAgain()
	{
		StartPlaying();
		Item shell = PickUpShell();
		Item other = PickUpShell();
		NPC llama = Manager<GameManager>.Instance.NPCs[NPC.NPCType.Llama];
		// The player talks to the llama first. Her sell popup is then opened, closed, and the test
		// waits until the dialog menu is disabled, so the sale happens in a reopened popup.
		Talk(llama);
		Currency gems = Manager<DataManager>.Instance.PlayerData.Currency.Gems;
		int paid = gems.Amount;
		Player.InteractWithEntity(llama);
		RunUntil(() => Menus.Popups.Current is SellItemPopup);
		SellItemPopup popup = (SellItemPopup)Menus.Popups.Current;
		popup.Close();
		RunThrough(() => !DialogMenu.Enabled);

		Player.InteractWithEntity(llama);
		RunUntil(() => Menus.Popups.Current is SellItemPopup);
		// Only the first shell is selected; selling it brings in 7 gems.
		popup.GetComponentsInChildren<ItemBadge>().First(b => b.Item == shell).Select();
		popup.Sell();

		Assert.Equal(paid + 7, gems.Amount);
		Assert.DoesNotContain(shell, Manager<GameManager>.Instance.ItemSystem.Inventory.Objects);
		// The popup reference kept from the first opening still lists the second shell.
		Assert.Contains(popup.GetComponentsInChildren<ItemBadge>(), b => b.Item == other);
	}

	[Fact]
	public void CataloguesPlantsArePaidInGemsOrPearlsAndTheVipPlantOpensTheSubscriptionTab()
	{
		StartPlaying();
		Currency gems = Manager<DataManager>.Instance.PlayerData.Currency.Gems;
		int paid = gems.Amount;
		InventoryPopup popup = EconomyTest.OpenTab(InventoryPopup.TabPaths.CatalogueTab);
		CatalogueTab tab = (CatalogueTab)popup.SelectedTab;
		tab.CatalogueTabButtons.Find(b => b.Category != null && b.Category.ID == "Plants").SelectTab();
		// Host.Run(3) gives the Plants category time to fill its badges before they are looked up.
		Host.Run(3);

		// The aloe costs 4 gems.
		tab.GetBadge("ALOE_IN_POT").ItemBadge.HandleItemPurchase();

		Assert.Equal(paid - 4, gems.Amount);
		Assert.Contains(Manager<GameManager>.Instance.ItemSystem.Inventory.Objects, i => i.ID == "ALOE_IN_POT");

		Currency pearls = Manager<DataManager>.Instance.PlayerData.Currency.Pearls;
		int earned = pearls.Amount;
		// The cactus costs 2 pearls: with the 2 pearls added, the balance returns to what it was
		// before. A feedback message follows, and it must be continued before the next purchase.
		pearls.Add(2);
		((CatalogueBadge)Assert.Single(tab.GetBadges("CACTUS_IN_POT"))).ItemBadge.HandleItemPurchase();
		Assert.Equal(earned, pearls.Amount);
		Assert.Contains(Game.ItemSystem.Inventory.Objects, i => i.ID == "CACTUS_IN_POT");
		Assert.IsType<FeedbackMessage>(Menus.Messages.Current).Continue();
		// The VIP palm is not bought. It switches the popup to the subscription tab, and the gems
		// stay 4 below the starting amount.
		tab.GetBadge("PALM_IN_POT").ItemBadge.HandleItemPurchase();
		Assert.Equal(InventoryPopup.TabPaths.SubscriptionTab, popup.SelectedPath);
		Assert.Equal(paid - 4, gems.Amount);
	}
}
