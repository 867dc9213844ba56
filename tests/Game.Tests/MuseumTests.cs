using UnityEngine;
using Xunit;

/// <summary>
/// Job 41: donating a collectable to the museum through MuseumSystem.Donate.
/// </summary>
public class MuseumTests : GameTest
{
	/// <summary>
	/// A caught fish as its item prefab describes it: a collectable of the Fish type.
	/// </summary>
	private static Item NewFish(string id)
	{
		GameObject fishObject = new GameObject(id);
		fishObject.SetActive(false);
		Item fish = fishObject.AddComponent<Item>();
		fish.Data.ID = id;
		fish.Data.Type = ItemData.Types.Inventory;
		fish.Data.Initialize();
		fish.CurrentStage.InformationData.Category = ItemInformationData.Categories.Collectable;
		StartScene.Set(fish.CurrentStage.InformationData, "collectableData", new ItemCollectableData());
		fish.CurrentStage.CollectableData.CollectableType = ItemCollectableData.CollectableTypes.Fish;
		return fish;
	}

	[Fact]
	public void DonateMarksCollectableDonatedRemovesItemAndSaves()
	{
		QuestScene.Build();
		// As GameManager.InitializeGame sets up the item system (no item prefabs are in the source).
		Manager<GameManager>.Instance.ItemSystem.Initialize(new ItemResources("Items", false, true, false));
		ItemCollection inventory = Manager<GameManager>.Instance.ItemSystem.Inventory;
		MuseumSystem museum = Manager<GameManager>.Instance.MuseumSystem;
		Item fish = NewFish("Trout");
		inventory.Add(fish);
		museum.Add(fish);

		Assert.True(museum.Donate(fish));

		Assert.True(museum.IsItemDonated(fish));
		Assert.Equal(1, museum.Collectables[ItemCollectableData.CollectableTypes.Fish].AmountDonated);
		Assert.DoesNotContain(fish, inventory.Objects);
		Assert.Contains("Trout", PlayerPrefs.GetString(HandleData.ActiveSaveId));

		Item secondFish = NewFish("Trout");
		inventory.Add(secondFish);
		Assert.False(museum.Donate(secondFish));
		Assert.Contains(secondFish, inventory.Objects);
	}
}
