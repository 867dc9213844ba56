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
		fish.Data.Initialize();
		fish.CurrentStage.InformationData.Category = ItemInformationData.Categories.Collectable;
		fish.CurrentStage.CollectableData.CollectableType = ItemCollectableData.CollectableTypes.Fish;
		return fish;
	}

	[Fact]
	public void DonateMarksCollectableDonatedRemovesItemAndSaves()
	{
		QuestScene.Build();
		MuseumSystem museum = Manager<GameManager>.Instance.MuseumSystem;
		Item fish = NewFish("Trout");
		museum.Add(fish);

		Assert.True(museum.Donate(fish));

		Assert.True(museum.IsItemDonated(fish));
		Assert.Equal(1, museum.Collectables[ItemCollectableData.CollectableTypes.Fish].AmountDonated);
		Host.Step();
		Assert.True(fish == null);
		Assert.Contains("Trout", PlayerPrefs.GetString(HandleData.ActiveSaveId));

		Item secondFish = NewFish("Trout");
		Assert.False(museum.Donate(secondFish));
		Host.Step();
		Assert.False(secondFish == null);
	}
}
