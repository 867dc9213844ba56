using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// A small exterior world for the gameplay tests: the start scene (managers, HUD, popups) with its
/// managers set up as GameManager.InitializeData does, the systems GameManager.Initialize adds, a
/// 20 by 20 grass grid and a player standing on it. The game's prefabs are not in the source, so
/// each test adds the plainest templates it needs.
/// </summary>
internal sealed class TestWorld
{
	public GameManager Game;
	public WorldData Data;
	public World3D World;
	public Player Player;
	public ItemResources Items;
	public ObjectResources<Plant> Plants = new ObjectResources<Plant>();
	public ObjectResources<Entity> Entities = new ObjectResources<Entity>();
	public ObjectResources<Structure> Structures = new ObjectResources<Structure>();

	/// <summary>
	/// The ids a test put among GameResources' objects, taken out again by Clear.
	/// </summary>
	private static readonly System.Collections.Generic.List<string> addedObjects = new System.Collections.Generic.List<string>();

	/// <summary>
	/// The data files a test wrote below the Resources folder, deleted again by Clear.
	/// </summary>
	private static readonly System.Collections.Generic.List<string> writtenFiles = new System.Collections.Generic.List<string>();

	/// <summary>
	/// The objects GameResources loaded from the game's prefabs, by id.
	/// </summary>
	public static System.Collections.Generic.Dictionary<string, Object> GameObjects
	{
		get { return (System.Collections.Generic.Dictionary<string, Object>)typeof(GameResources).GetField("objects", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
	}

	public static TestWorld Build()
	{
		TestWorld world = new TestWorld();
		// The player's area indicators load their prefabs by name, and only the action indicator's
		// is in src/Resources: plain objects stand for the others (written before the first load
		// reads the folder).
		foreach (string indicator in new[] { "InteractionIndicator", "DropIndicator", "LocationIndicator", "SuggestionIndicator", "MoveIndicator", "FishingIndicator" })
		{
			WriteResource("Prefabs/UI/Objects/Indicators/" + indicator + ".prefab.json", "{\"name\": \"" + indicator + "\"}");
		}
		// The tool mode floater's move rig: the floater's spot and the holder of the moved object.
		WriteResource("Prefabs/Animation/MoveObject.prefab.json", "{\"name\": \"MoveObject\", \"children\": [{\"name\": \"FloaterPosition\"}, {\"name\": \"ChildObject\"}]}");
		StartScene.Build();
		GameObject managers = GameObject.Find("Managers");
		world.Game = managers.GetComponentInChildren<GameManager>();
		// GameManager.Start would boot the game (server, Steam check, loading); its Initialize adds
		// the game systems and the other managers are set up as InitializeData does.
		world.Game.enabled = false;
		GameObject ui = GameObject.Find("UI");
		FeedbackMessage(StartScene.Child(ui, "Messages/FeedbackMessage")).AddComponent<FeedbackMessage>();
		StartScene.Child(new GameObject("AllInteriors"), "Playerhouse_Terrain/offset/rooms");
		// The tool bar's buttons show an inactive background (and the pick-up button an inactive
		// icon), which the start scene leaves out.
		// The HUD's world map button hides while fishing; the start scene has it only on the world map menu.
		StartScene.Child(ui, "Menus/InGameMenu/Anchor_BottomLeft/WorldMapButton");
		GameObject buttons = StartScene.Child(ui, "Menus/InGameMenu/Anchor_BottomRight/ToolBar/Panel/Bar/Buttons");
		foreach (string part in new[] { "PurchaseButton/Background/BackgroundInactive", "PickUpButton/Background/BackgroundInactive", "PickUpButton/Icon", "PickUpButton/IconInactive", "RotateButton/Background/BackgroundInactive" })
		{
			StartScene.Child(buttons, part);
		}
		// The inventory button shows a pouch or an item's icon, and its quick inventory an expand or
		// a close icon.
		foreach (string icon in new[] { "Inventory/Pouch", "QuickInventory/QuickInventoryPanel/BarOffset/Bar/ExpandButton/Expand", "QuickInventory/QuickInventoryPanel/BarOffset/Bar/ExpandButton/Close" })
		{
			StartScene.Child(ui, "Menus/InGameMenu/Anchor_TopLeft/InventoryButton/" + icon);
		}
		// The HUD's base objects (the screenshot button the quick inventory makes room for).
		StartScene.Add<ScreenshotButton>(ui, "BaseObjects/BaseObjects/ScreenshotButton");
		StartScene.Add<BaseObjects>(ui, "BaseObjects/BaseObjects");
		// The flights of items to the HUD: a camera and the pool of animated meshes.
		GameObject animations = StartScene.Child(ui, "Animations/AnimationObjects");
		StartScene.Add<Camera>(animations, "Camera");
		StartScene.Add<AnimatedObjects>(animations, "Anchor_Center/AnimatedObjects");
		animations.AddComponent<AnimationObjects>();
		GameObject camera = GameObject.Find("GameCamera");
		camera.AddComponent<CameraFollow>();
		camera.AddComponent<CameraHider>();

		// The scene's button colours, one per button type (the start scene sets only light blue).
		foreach (global::Button.Types type in System.Enum.GetValues(typeof(global::Button.Types)))
		{
			if (!Manager<MenuManager>.Instance.ButtonColors.Exists(c => c.Type == type))
			{
				Manager<MenuManager>.Instance.ButtonColors.Add(new ButtonColor { Type = type, Color = new Color(0.5f, 0.5f, 0.5f), PressedColor = Color.black, TextColor = Color.white });
			}
		}
		world.Game.Initialize();
		foreach (string name in new[] { "LocalizationManager", "MenuManager", "ConnectionManager", "ParseManager" })
		{
			managers.transform.Find(name).SendMessage("Initialize");
		}
		foreach (Transform manager in managers.transform)
		{
			if (manager.name != "GameManager" && manager.name != "LocalizationManager" && manager.name != "MenuManager" && manager.name != "ConnectionManager" && manager.name != "ParseManager")
			{
				manager.SendMessage("Initialize");
			}
		}
		Set(Manager<DataManager>.Instance.PlayerData, "currency", new PlayerCurrency());
		Set(Manager<DataManager>.Instance.PlayerData, "house", new PlayerHouse());
		world.Game.CameraSystem.Init();
		// The game camera looks down on the player's corner of the world, as the follow camera would.
		world.Game.CameraSystem.GameCamera.transform.position = new Vector3(6, 8, -1);
		world.Game.CameraSystem.GameCamera.transform.LookAt(new Vector3(6, 0, 5));
		// The plain icon floater (the water drop, a clock) has no prefab among the floaters in
		// src/Resources.
		GameObject basicFloater = new GameObject("BasicFloater");
		basicFloater.SetActive(false);
		StartScene.Add<MeshFilter>(basicFloater, "Object");
		basicFloater.AddComponent<BasicFloater>();
		System.Collections.Generic.Dictionary<FloaterObjects.FloaterTypes, GameObject> floaters = Get<System.Collections.Generic.Dictionary<FloaterObjects.FloaterTypes, GameObject>>(Manager<MenuManager>.Instance.FloaterObjects, "prefabs");
		floaters[FloaterObjects.FloaterTypes.BasicFloater] = basicFloater;
		// Nor has the time event's progress bar with its speed-up and payment buttons.
		GameObject enhancers = new GameObject("EnhancersProgressBarFloater");
		enhancers.SetActive(false);
		foreach (string bar in new[] { "Active/Bar", "ActivePremium/Bar" })
		{
			StartScene.Add<UISlider>(enhancers, bar);
			StartScene.Add<UILabel>(enhancers, bar + "/Time");
		}
		foreach (string part in new[] { "CompleteButton", "Active/Payment/SpeedUpsButton/FastForwardIcon", "Active/Payment/SpeedUpsButton/AdvertisementIcon", "Active/Payment/SpeedUpsButton/Ad", "Active/Payment/PearlsButton/IconPearl", "Active/Payment/PearlsButton/IconGem" })
		{
			StartScene.Child(enhancers, part);
		}
		StartScene.Add<UILabel>(enhancers, "BannerHolder/Title");
		StartScene.Add<UILabel>(enhancers, "Active/Payment/SpeedUpsButton/Count");
		StartScene.Add<UILabel>(enhancers, "Active/Payment/PearlsButton/Count").gameObject.AddComponent<Label>();
		enhancers.AddComponent<EnhancersProgressBarFloater>();
		floaters[FloaterObjects.FloaterTypes.EnhancersProgressBarFloater] = enhancers;
		AnimationPrefabs(world);

		world.Data = new WorldData();
		for (int x = 0; x < 20; x++)
		{
			for (int y = 0; y < 20; y++)
			{
				world.Data.GroundLayer[x, y] = WorldData.GroundType.GRASS;
			}
		}
		world.World = new World3D(World3D.Worlds.World, world.Data);
		Set(world.Game.WorldSystem, "exteriorWorldData", world.Data);
		Set(world.Game.WorldSystem, "exteriorWorld3D", world.World);
		Set(world.Game.WorldSystem, "interiorWorldData", new WorldData[0]);
		Set(world.Game.WorldSystem, "interiorWorld3D", new World3D[0]);

		GameObject playerObject = new GameObject("Player");
		Animation animation = playerObject.AddComponent<Animation>();
		foreach (string clip in new[] { "idle", "walk", "run", "cancel", "closehole", "dig", "dusting", "fishbiteidle", "fishbitetoreelin", "fishcancel", "gloverotateobject", "idletofish", "nowater", "pickupitem", "placeitem", "ploughing", "pourwater", "shaketree", "sow", "swingaxe", "swingnet", "swingnetground", "swingpickaxe" })
		{
			animation.AddClip(new AnimationClip { length = 1f }, clip);
		}
		// The player prefab moves with a character controller.
		playerObject.AddComponent<CharacterController>();
		world.Player = playerObject.AddComponent<Player>();
		world.Player.World3D = world.World;
		world.Player.CachedTransform.position = new Vector3(5, 0, 5);
		Set(world.Game, "player", world.Player);

		GameResources.Materials["OPEN_HOLE"] = Resources.Load("Materials/Environment/Objects/shovel_hole") as Material;
		GameResources.Materials["CLOSED_HOLE"] = Resources.Load("Materials/Environment/Objects/shovel_pile") as Material;

		world.Items = new ItemResources("Items", false, true, false);
		world.Game.ItemSystem.Initialize(world.Items);
		world.Game.PlantSystem.Initialize(world.Plants);
		world.Game.EntitySystem.Initialize(world.Entities);
		world.Game.StructureSystem.Initialize(world.Structures);

		GameObject animateObject = new GameObject("AnimateObject");
		Animation clips = animateObject.AddComponent<Animation>();
		foreach (string clip in new[] { "crop_stageend", "crop_nextstage", "gui_scalewobble", "pickup_scale" })
		{
			clips.AddClip(new AnimationClip { length = 0.5f }, clip);
		}
		animateObject.AddComponent<AnimateObject>();
		AddObject("ANIMATE_OBJECT", animateObject);
		GameObject rakeGround = new GameObject("RakeGround");
		rakeGround.AddComponent<MeshFilter>().sharedMesh = new Mesh();
		AddObject("RAKEGROUND", rakeGround);
		return world;
	}

	/// <summary>
	/// The animation prefabs (Prefabs/UI/Objects/AnimationObjects and AnimatedObjects) are not in
	/// src/Resources: the item's flight into the inventory button, the mesh that flies and the
	/// particles it shows.
	/// </summary>
	private static void AnimationPrefabs(TestWorld world)
	{
		GameObject inventoryAnimation = new GameObject("InventoryAnimation");
		inventoryAnimation.SetActive(false);
		ItemAnimation flight = inventoryAnimation.AddComponent<ItemAnimation>();
		Set(flight, "targetObjectType", UIObject.ObjectTypes.Menu);
		Set(flight, "targetObject", "InGameMenu");
		Set(flight, "targetPath", "Anchor_TopLeft/InventoryButton");
		Set(flight, "targetPositionPath", "Anchor_TopLeft/InventoryButton");
		Get<System.Collections.Generic.Dictionary<AnimationObjects.AnimationTypes, GameObject>>(Manager<MenuManager>.Instance.AnimationObjects, "prefabs")[AnimationObjects.AnimationTypes.InventoryAnimation] = inventoryAnimation;

		GameObject mesh = new GameObject("AnimatedMesh");
		mesh.SetActive(false);
		GameObject meshObject = StartScene.Child(mesh, "ObjectHolder/Object");
		meshObject.AddComponent<MeshFilter>();
		meshObject.AddComponent<MeshRenderer>();
		StartScene.Add<MeshRenderer>(meshObject, "HeadMale");
		StartScene.Add<MeshRenderer>(meshObject, "HeadFemale");
		StartScene.Add<UILabel>(mesh, "Amount");
		mesh.AddComponent<AnimatedMesh>();
		Get<System.Collections.Generic.Dictionary<AnimatedObjects.AnimationTypes, GameObject>>(Manager<MenuManager>.Instance.AnimationObjects.AnimatedObjects, "prefabs")[AnimatedObjects.AnimationTypes.AnimatedMesh] = mesh;
		AddObject("UI_BURST", new GameObject("UiBurst"));
		AddObject("UI_SPARKLE", new GameObject("UiSparkle"));
	}

	/// <summary>
	/// Puts a prefab among GameResources' objects (particles, the animation object), as
	/// GameResources.LoadObjects would.
	/// </summary>
	public static void AddObject(string id, GameObject prefab)
	{
		GameObjects[id] = prefab;
		addedObjects.Add(id);
	}

	/// <summary>
	/// Writes a data file below the Resources folder unless the game's data has it; Clear deletes it
	/// again.
	/// </summary>
	private static void WriteResource(string relativePath, string content)
	{
		string file = System.IO.Path.Combine(Resources.RootPath, relativePath);
		if (!System.IO.File.Exists(file))
		{
			System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
			System.IO.File.WriteAllText(file, content);
			writtenFiles.Add(file);
		}
	}

	/// <summary>
	/// Takes out what the tests put in GameResources' static lists and the Resources folder.
	/// </summary>
	public static void Clear()
	{
		writtenFiles.ForEach(System.IO.File.Delete);
		writtenFiles.Clear();
		GameResources.Materials.Remove("OPEN_HOLE");
		GameResources.Materials.Remove("CLOSED_HOLE");
		addedObjects.ForEach(id => GameObjects.Remove(id));
		addedObjects.Clear();
		// Animation objects that finished went back to the static pool; the scene that held them
		// is gone.
		GameResources.AnimationPool.Clear();
	}

	/// <summary>
	/// A plant template with the given stages, registered with the plant resources.
	/// </summary>
	public Plant AddPlant(string id, PlantData.Categories category, params PlantStageData[] stages)
	{
		Plant plant = new GameObject(id).AddComponent<Plant>();
		Set(plant.Data, "id", id);
		Set(plant.Data, "category", category);
		plant.Data.Stages.Clear();
		plant.Data.Stages.AddRange(stages);
		this.Plants.AddObject(plant.gameObject);
		return plant;
	}

	/// <summary>
	/// An entity template (a rock, a cobweb) taking the given hits.
	/// </summary>
	public Entity AddEntity(string id, int hitPoints)
	{
		Entity entity = new GameObject(id).AddComponent<Entity>();
		Set(entity, "id", id);
		Set(entity, "hitPoints", hitPoints);
		this.Entities.AddObject(entity.gameObject);
		return entity;
	}

	/// <summary>
	/// A structure template with the given number of stages, each taking the given minutes to
	/// reach. It wakes only as a copy, once its stages are set.
	/// </summary>
	public Structure AddStructure(string id, StructureData.Types type, StructureData.States state, int stages, int minutesToUpgrade)
	{
		GameObject holder = new GameObject("Templates");
		holder.SetActive(false);
		Structure structure = StartScene.Add<Structure>(holder, id);
		Set(structure.Data, "id", id);
		Set(structure.Data, "type", type);
		Set(structure.Data, "state", state);
		for (int i = 0; i < stages; i++)
		{
			StructureStageData stage = new StructureStageData();
			Set(stage, "minutesToUpgrade", minutesToUpgrade);
			structure.Data.Stages.Add(stage);
		}
		this.Structures.AddObject(structure.gameObject);
		return structure;
	}

	/// <summary>
	/// A plant stage needing the given water, growing for the given minutes.
	/// </summary>
	public static PlantStageData Stage(int waterRequired, int minutesToEvolve, Entity.Properties property = Entity.Properties.None)
	{
		PlantStageData stage = new PlantStageData();
		stage.WaterRequired = waterRequired;
		stage.MinutesToEvolve = minutesToEvolve;
		Set(stage, "entityProperty", property);
		return stage;
	}

	/// <summary>
	/// A tool of the given action, owned and in the player's hand.
	/// </summary>
	public Item Equip(string id, ItemEquipmentData.Actions action, int damagePerHit = 1, int stamina = 0)
	{
		Item template = AddItem(id, ItemData.Types.Equipment, ItemInformationData.Categories.Equipment, false, 1);
		ItemEquipmentData equipment = new ItemEquipmentData();
		Set(equipment, "action", action);
		Set(equipment, "damagePerHit", damagePerHit);
		Set(equipment, "actionXP", 2);
		Set(equipment, "stamina", stamina > 0);
		Set(equipment.StaminaData, "count", stamina);
		Set(equipment.StaminaData, "costPerUse", 5);
		Set(template.CurrentStage.InformationData, "equipmentData", equipment);
		Item tool = this.Game.ItemSystem.CreateStoredItem(id, 1, false, false);
		tool.CurrentStage.StaminaData.Stamina = stamina;
		// In the hand the tool is shown, as the player's equip animation leaves it.
		tool.gameObject.SetActive(true);
		this.Player.EquipedItem = tool;
		return tool;
	}

	/// <summary>
	/// The hole prefab: a rendered Hole with a blocking "collider" child.
	/// </summary>
	public void AddHoles()
	{
		GameObject prefab = new GameObject("BASIC_HOLE");
		prefab.AddComponent<MeshRenderer>();
		GameObject collider = new GameObject("collider");
		collider.AddComponent<BoxCollider>();
		collider.transform.parent = prefab.transform;
		Hole hole = prefab.AddComponent<Hole>();
		Set(hole, "id", "BASIC_HOLE");
		ObjectResources<Hole> resources = new ObjectResources<Hole>();
		resources.AddObject(prefab);
		this.Game.HoleSystem.Initialize(resources);
	}

	/// <summary>
	/// An item template of the given type, registered with the item resources the way the loaded
	/// item data is. Its theme is a holiday that is not running, so it stays out of the stores.
	/// </summary>
	public Item AddItem(string id, ItemData.Types type, ItemInformationData.Categories category, bool stackable = true, int numberOfStacks = 99)
	{
		if (Manager<ThemeEventManager>.Instance.Events.Count == 0)
		{
			ThemeEvent holiday = new ThemeEvent();
			Set(holiday, "type", ThemeEvent.Types.Holiday);
			Set(holiday, "isUnlockable", false);
			Manager<ThemeEventManager>.Instance.Events.Add(holiday);
		}
		GameObject prefab = new GameObject(id);
		Item item = prefab.AddComponent<Item>();
		item.Data.ID = id;
		item.Data.Type = type;
		Set(item.CurrentStage.InformationData, "category", category);
		if (category == ItemInformationData.Categories.Decoration)
		{
			Set(item.CurrentStage.InformationData, "decorationData", new ItemDecorationData());
		}
		Set(item.CurrentStage.InformationData, "theme", Manager<ThemeEventManager>.Instance.Events[0].Theme);
		item.CurrentStage.InventoryData.Stackable = stackable;
		Set(item.CurrentStage.InventoryData, "stackLimit", true);
		item.CurrentStage.InventoryData.NumberOfStacks = numberOfStacks;
		this.Items.Objects.Add(id, new TemplateItem(prefab));
		item.IsResourceComponent = true;
		return item;
	}

	/// <summary>
	/// The feedback message's panel: its title, text and continue button.
	/// </summary>
	private static GameObject FeedbackMessage(GameObject message)
	{
		foreach (string path in new[] { "TitleBar/Title/Title", "Content/MessageArea/Message", "Content/ContinueButton/Title" })
		{
			GameObject label = StartScene.Child(message, "Anchor_Top/PopupPanel/" + path);
			label.AddComponent<UILabel>();
			label.AddComponent<LocalizedObject>();
		}
		return message;
	}

	public static T Get<T>(object target, string field)
	{
		for (System.Type type = target.GetType(); type != null; type = type.BaseType)
		{
			FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			if (info != null)
			{
				return (T)info.GetValue(target);
			}
		}
		return default(T);
	}

	public static void Set(object target, string field, object value)
	{
		System.Type type = target.GetType();
		FieldInfo info = null;
		while (info == null && type != null)
		{
			info = type.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
			type = type.BaseType;
		}
		info.SetValue(target, value);
	}

	/// <summary>
	/// Stands for the item's data prefab, which the game loads from Resources by path.
	/// </summary>
	private sealed class TemplateItem : ObjectResourceData<Item>
	{
		private readonly GameObject appearance;

		public TemplateItem(GameObject template) : base(template)
		{
			// The item's appearance art is not in the source: a blank mesh and material.
			this.appearance = new GameObject(template.name + "Appearance");
			this.appearance.SetActive(false);
			this.appearance.AddComponent<MeshFilter>().sharedMesh = new Mesh();
			this.appearance.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load("Materials/Items/" + template.name) as Material;
		}

		protected override GameObject GetResource()
		{
			return this.appearance;
		}

		protected override GameObject GetComponentResource()
		{
			return this.gameObject;
		}
	}
}

/// <summary>
/// The field jobs after the intro: digging with the shovel and its daily finds, ploughing with the
/// rake, interacting with an item and a sign, walking (a tap along the A* path, the keyboard, the
/// zoom) and the debug step of the start.
/// </summary>
public class WorldTests : GameTest
{
	private static GameManager Game
	{
		get { return Manager<GameManager>.Instance; }
	}

	private static Player Player
	{
		get { return Game.Player; }
	}

	/// <summary>
	/// A new game played through the intro: the player stands on the beach, the shovel and the rake
	/// in the equipment.
	/// </summary>
	private static void PlayToTheBeach()
	{
		StartOwned();
		Play();
		PlayIntro();
	}

	/// <summary>
	/// Presses the key, then runs frames until the player has equipped and used the tool and is
	/// idle again, closing any popup.
	/// </summary>
	private static void Press(KeyCode key)
	{
		Input.SetKey(key, true);
		Host.Step();
		Input.SetKey(key, false);
		Host.Step();
		RunThrough(() => !Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.Updating && Player.Mode == Character.Modes.Idle && !Player.IsInactive);
	}

	/// <summary>
	/// Clicks the ground at the point, then runs frames until the player stands still again.
	/// </summary>
	private static void Tap(Vector3 point)
	{
		Input.SetMousePosition(Game.CameraSystem.GameCamera.WorldToScreenPoint(point));
		Input.SetMouseButton(0, true);
		Host.Step();
		Input.SetMouseButton(0, false);
		Host.Step();
		RunUntil(() => !Player.IsMoving);
	}

	[Fact]
	public void DiggingWithTheShovelOpensAHoleAndDiggingAgainFillsItIn()
	{
		PlayToTheBeach();

		Press(KeyCode.Alpha1);
		Hole hole = Assert.Single(Game.HoleSystem.Objects);
		Vector3 spot = hole.CachedTransform.position;
		Assert.Equal("SHOVEL", Player.EquipedItem.ID);
		Assert.Same(hole, Game.ExteriorWorldData.ObjectTileDataLayer[(int)spot.x, (int)spot.z].HoleObject);

		Press(KeyCode.Space);
		Assert.Empty(Game.HoleSystem.Objects);
		Assert.Null(Game.ExteriorWorldData.ObjectTileDataLayer[(int)spot.x, (int)spot.z]);
	}

	[Fact]
	public void DiggingFindsNoMoreThanTwoBugsOrShellsADay()
	{
		PlayToTheBeach();
		Press(KeyCode.Alpha1);
		for (int digs = 0; Manager<DataManager>.Instance.DiggingEvents < Constants.MAX_DIGGING_EVENTS; digs++)
		{
			Assert.True(digs < 400);
			Press(KeyCode.Space);
		}
		int shells = Game.ItemSystem.Inventory.TotalStacks();

		for (int digs = 0; digs < 30; digs++)
		{
			Press(KeyCode.Space);
		}
		Assert.Equal(Constants.MAX_DIGGING_EVENTS, Manager<DataManager>.Instance.DiggingEvents);
		Assert.Equal(shells, Game.ItemSystem.Inventory.TotalStacks());
	}

	[Fact]
	public void PloughingWithTheRakeMarksTheTappedFarmTilePloughed()
	{
		PlayToTheBeach();
		Tap(new Vector3(70f, 0f, 34f));
		Tap(new Vector3(66f, 0f, 32f));

		Tap(new Vector3(65f, 0f, 30f));
		Press(KeyCode.Alpha2);
		RunUntil(() => Game.ExteriorWorldData.FarmDataLayer[65, 30].Ploughed);
		Assert.False(Game.ExteriorWorldData.FarmDataLayer[64, 30].Ploughed);
	}

	[Fact]
	public void InteractingWithAShellWalksToItAndPicksItUp()
	{
		PlayToTheBeach();
		Item shell = Game.ItemSystem.Objects.Find(i => i.ID == "SHELL");

		Player.InteractWithEntity(shell);
		RunUntil(() => Player.Mode == Character.Modes.HandlingAction);
		Assert.Equal(Character.Actions.PickingUp, Player.Action);
		RunUntil(() => Game.ItemSystem.Inventory.Objects.Contains(shell));
	}

	[Fact]
	public void ReadingTheNoteSignOpensItsMessage()
	{
		PlayToTheBeach();
		Player.InteractWithEntity(Game.EntitySystem.Objects.Find(e => e.ID == "NOTE_SIGN_RED"));

		RunUntil(() => Manager<MenuManager>.Instance.Messages.Current is TutorialMessage);
		Assert.Equal(Character.Modes.Interacting, Player.Mode);
		Assert.Equal("NoteMuseum", Manager<MenuManager>.Instance.Messages.Current.GetComponentInChildren<LocalizedObject>().FileName);
	}

	[Fact]
	public void TapsWalkAlongTheAstarPathAroundTheSignAndUpBesideIt()
	{
		PlayToTheBeach();
		Tap(new Vector3(70f, 0f, 34f));
		Bounds sign = Game.EntitySystem.Objects.Find(e => e.ID == "NOTE_SIGN_RED").CollisionData.Collider.bounds;

		Tap(new Vector3(63f, 0f, 34f));
		Assert.DoesNotContain(Player.HandlePath.PathNodes, p => Inside(sign, p));
		Assert.True(Player.CachedTransform.position.x < sign.min.x - 2f);

		Tap(new Vector3(66f, 0f, 34f));
		Assert.False(Inside(sign, Player.CachedTransform.position));
		Assert.True(Flat(Player.CachedTransform.position - sign.center).magnitude < 1.5f);
	}

	[Fact]
	public void KeyboardWalksAndShiftRuns()
	{
		PlayToTheBeach();
		Vector3 start = Player.CachedTransform.position;
		Input.SetKey(KeyCode.W, true);
		Host.Run(30);
		Vector3 walked = Player.CachedTransform.position - start;
		Assert.Equal(Character.CharacterStates.Walking, Player.CharacterState);

		Input.SetKey(KeyCode.LeftShift, true);
		start = Player.CachedTransform.position;
		Host.Run(30);
		Vector3 ran = Player.CachedTransform.position - start;
		Assert.Equal(Character.CharacterStates.Running, Player.CharacterState);

		Input.SetKey(KeyCode.W, false);
		Input.SetKey(KeyCode.LeftShift, false);
		Host.Run(30);
		Assert.Equal(Character.CharacterStates.Idle, Player.CharacterState);
		Assert.True(walked.x < 0f && walked.z > 0f);
		Assert.True(ran.magnitude > walked.magnitude * 1.5f);
	}

	[Fact]
	public void MouseWheelZoomStaysWithinTheProfileBounds()
	{
		PlayToTheBeach();
		BuildProfile profile = BuildProfile.Instance;
		float distance = CameraDistance();

		Input.SetAxis("Mouse ScrollWheel", -5f);
		Host.Step();
		Assert.Equal(profile.Zooming.x, profile.TargetZooming);
		Host.Run(30);
		Assert.True(CameraDistance() > distance);

		Input.SetAxis("Mouse ScrollWheel", 5f);
		Host.Step();
		Assert.Equal(profile.Zooming.y, profile.TargetZooming);
		Host.Run(60);
		Assert.True(CameraDistance() < distance);
	}

	[Fact]
	public void TheShippedSteamBuildStartsWithoutTheDebugStep()
	{
		PlayToTheBeach();

		Assert.False(BuildProfile.Instance.HandleDebugging);
		Assert.Equal(0, Game.StructureSystem.PlayerHouse.StageIndex);
	}

	private static bool Inside(Bounds bounds, Vector3 point)
	{
		return point.x > bounds.min.x && point.x < bounds.max.x && point.z > bounds.min.z && point.z < bounds.max.z;
	}

	private static Vector3 Flat(Vector3 vector)
	{
		return new Vector3(vector.x, 0f, vector.z);
	}

	private static float CameraDistance()
	{
		return Vector3.Distance(Game.CameraSystem.GameCameraTransform.position, Player.CachedTransform.position);
	}
}
