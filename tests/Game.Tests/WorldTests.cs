using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// A small exterior world for the gameplay tests: the managers the actions call, the systems
/// GameManager.Initialize adds, a 20 by 20 grass grid and a player standing on it. The game's
/// prefabs are not in the source, so each test adds the plainest templates it needs.
/// </summary>
internal sealed class TestWorld
{
	public GameManager Game;
	public WorldData Data;
	public World3D World;
	public Player Player;
	public ItemResources Items;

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
		GameObject managers = new GameObject("Managers");
		foreach (System.Type type in new[] { typeof(ResourceManager), typeof(ThemeEventManager), typeof(AstarManager), typeof(TutorialManager), typeof(AudioManager), typeof(DataManager), typeof(LevelManager), typeof(QuestManager), typeof(AchievementsManager), typeof(EventManager), typeof(LeaderboardManager), typeof(AnalyticsManager), typeof(MenuManager), typeof(NotificationManager),
			typeof(StoreManager), typeof(StockManager), typeof(StarterPackManager), typeof(StartOfGameMessageManager), typeof(SubscriptionManager), typeof(FacebookManager),
			typeof(InAppPurchaseManager), typeof(ChatManager), typeof(ParseManager), typeof(VoucherManager), typeof(DailyRewardManager) })
		{
			GameObject child = new GameObject(type.Name);
			child.transform.parent = managers.transform;
			child.AddComponent(type);
		}
		GameObject ui = new GameObject("UI");
		ui.AddComponent<UIRoot>();
		foreach (string path in new[] { "Menus", "Popups", "Messages", "Transitions", "DebugPopups", "DebugMessages" })
		{
			StartScene.Child(ui, path);
		}
		StartScene.Child(ui, "Menus/PopupBackgroundImage/Anchor_Center/Image").AddComponent<UITexture>();
		StartScene.Child(new GameObject("AllInteriors"), "Playerhouse_Terrain/offset/rooms");

		GameObject game = new GameObject("GameManager");
		game.transform.parent = managers.transform;
		world.Game = game.AddComponent<GameManager>();
		world.Game.Initialize();
		Manager<MenuManager>.Instance.Initialize();
		Manager<QuestManager>.Instance.Initialize();
		Set(Manager<DataManager>.Instance.PlayerData, "currency", new PlayerCurrency());
		Set(Manager<DataManager>.Instance.PlayerData, "house", new PlayerHouse());

		GameObject camera = new GameObject("GameCamera");
		camera.AddComponent<Camera>();
		camera.AddComponent<CameraFollow>();
		camera.AddComponent<CameraHider>();
		world.Game.CameraSystem.Init();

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
		world.Player = playerObject.AddComponent<Player>();
		// The player's indicator prefabs are not in the source, so Awake stops at them; the player
		// gets indicators without art and the parts Awake sets after them.
		AreaIndicators indicators = (AreaIndicators)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(AreaIndicators));
		Set(indicators, "character", world.Player);
		Set(indicators, "indicators", new System.Collections.Generic.Dictionary<string, AreaIndicator>());
		Set(world.Player, "areaIndicators", indicators);
		Set(world.Player, "characterActions", new CharacterActions(world.Player));
		world.Player.World3D = world.World;
		world.Player.CachedTransform.position = new Vector3(5, 0, 5);
		Set(world.Game, "player", world.Player);

		GameResources.Materials["OPEN_HOLE"] = Resources.Load("Materials/Environment/Objects/shovel_hole") as Material;
		GameResources.Materials["CLOSED_HOLE"] = Resources.Load("Materials/Environment/Objects/shovel_pile") as Material;

		world.Items = new ItemResources("Items", false, true, false);
		world.Game.ItemSystem.Initialize(world.Items);
		return world;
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
		Set(item.CurrentStage.InformationData, "theme", Manager<ThemeEventManager>.Instance.Events[0].Theme);
		item.CurrentStage.InventoryData.Stackable = stackable;
		Set(item.CurrentStage.InventoryData, "stackLimit", true);
		item.CurrentStage.InventoryData.NumberOfStacks = numberOfStacks;
		this.Items.Objects.Add(id, new TemplateItem(prefab));
		item.IsResourceComponent = true;
		return item;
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
		public TemplateItem(GameObject template) : base(template)
		{
		}

		/// <summary>
		/// The item's appearance art is not in the source.
		/// </summary>
		protected override GameObject GetResource()
		{
			return null;
		}

		protected override GameObject GetComponentResource()
		{
			return this.gameObject;
		}
	}
}

/// <summary>
/// The world jobs that run without the in-game UI: digging and its daily event cap, ploughing,
/// the silo limits and starting an action by interacting with an entity.
/// </summary>
public class WorldTests : GameTest
{
	/// <summary>
	/// GameResources is static: the templates a test put there are taken out again, so a later
	/// GameResources.LoadAll can add its own.
	/// </summary>
	public override void Dispose()
	{
		GameResources.Materials.Remove("OPEN_HOLE");
		GameResources.Materials.Remove("CLOSED_HOLE");
		TestWorld.GameObjects.Remove("RAKEGROUND");
		base.Dispose();
	}

	[Fact]
	public void DiggingOpensHoleAndDiggingAgainFillsItIn()
	{
		TestWorld world = TestWorld.Build();
		world.AddHoles();
		ActionDigging digging = new ActionDigging();
		digging.Initialize(world.Player, new Vector3(6, 0, 5), false);
		digging.Handle();
		Assert.NotNull(world.Data.ObjectTileDataLayer[6, 5].HoleObject);
		Assert.Single(world.Game.HoleSystem.Objects);

		digging.Initialize(world.Player, new Vector3(6, 0, 5), false);
		Assert.Equal("closehole", digging.Animation);
		digging.Handle();
		Assert.Empty(world.Game.HoleSystem.Objects);
		Assert.Null(world.Data.ObjectTileDataLayer[6, 5]);
	}

	[Fact]
	public void DiggingEventsStopAtTheDailyCap()
	{
		TestWorld world = TestWorld.Build();
		System.Collections.Generic.List<Insect> insects = world.Game.InsectSystem.ActiveInsects;
		for (int i = 0; i < 5; i++)
		{
			Insect insect = new GameObject("Bug").AddComponent<Insect>();
			TestWorld.Set(insect, "frozen", true);
			insects.Add(insect);
		}
		for (int i = 0; i < 300; i++)
		{
			Manager<DataManager>.Instance.HandleDiggingEvent(new Vector3(5, 0, 6));
		}
		Assert.Equal(Constants.MAX_DIGGING_EVENTS, Manager<DataManager>.Instance.DiggingEvents);
		Assert.Equal(Constants.MAX_DIGGING_EVENTS, insects.FindAll(i => !i.Frozen).Count);
	}

	[Fact]
	public void PloughingMarksTheFarmTilePloughed()
	{
		TestWorld world = TestWorld.Build();
		GameObject rakeGround = new GameObject("RakeGround");
		rakeGround.AddComponent<MeshFilter>().sharedMesh = new Mesh();
		TestWorld.GameObjects["RAKEGROUND"] = rakeGround;
		world.Data.FarmDataLayer[7, 5] = new FarmData(7, 5);
		ActionPloughing ploughing = new ActionPloughing();
		ploughing.Initialize(world.Player, new Vector3(7, 0, 5), false);
		ploughing.Handle();
		Assert.True(world.Data.FarmDataLayer[7, 5].Ploughed);
	}

	[Fact]
	public void SiloHoldsNineSlotsAndNinetyNineStacks()
	{
		TestWorld world = TestWorld.Build();
		world.AddItem("WHEAT", ItemData.Types.Resource, ItemInformationData.Categories.Flora, true, 10);
		ItemCollection silo = world.Game.ItemSystem.Silo;
		Assert.False(silo.ReachedMax("WHEAT", 90));
		Assert.True(silo.ReachedMax("WHEAT", 91));

		Assert.NotNull(world.Game.ItemSystem.CreateStoredItem("WHEAT", 25, false, false));
		Assert.Equal(3, silo.Objects.Count);
		Assert.Equal(25, silo.TotalStacks());

		world.AddItem("CORN", ItemData.Types.Resource, ItemInformationData.Categories.Flora, true, 99);
		Assert.False(silo.ReachedMax("CORN", 74));
		Assert.True(silo.ReachedMax("CORN", 75));
	}

	[Fact]
	public void InteractingWithAnItemStartsThePickUpAction()
	{
		TestWorld world = TestWorld.Build();
		world.AddItem("SHELL", ItemData.Types.Inventory, ItemInformationData.Categories.Collectable);
		Item item = world.Game.ItemSystem.CreateItem("SHELL", 5, 6).GetComponent<Item>();
		Assert.Same(item, world.Data.ObjectTileDataLayer[5, 6].EntityObject);

		world.Player.CachedTransform.position = item.CachedTransform.position - new Vector3(0f, 0f, 0.5f);
		world.Player.InteractWithEntity(item);
		Assert.Equal(Character.Actions.PickingUp, world.Player.Action);
		Assert.Equal(Character.Modes.HandlingAction, world.Player.Mode);
		Assert.Equal(Character.CharacterStates.Inactive, world.Player.CharacterState);
	}
}
