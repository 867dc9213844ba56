using Xunit;

/// <summary>
/// Job 68: DebugManager.StartDebugging (run by GameManager.InitializeGame in debugging builds)
/// takes the structures the BuildProfile flags name to their last stage.
/// </summary>
public class DebugTests : GameTest
{
	public override void Dispose()
	{
		TestWorld.Set(BuildProfile.Instance, "structuresUpgraded", false);
		TestWorld.Set(BuildProfile.Instance, "structuresUnlocked", false);
		TestWorld.Clear();
		base.Dispose();
	}

	[Fact]
	public void StartDebugging_UpgradesThenUnlocksStructuresPerProfileFlag()
	{
		TestWorld world = TestWorld.Build();
		world.AddStructure("SHED", StructureData.Types.Object, StructureData.States.Upgradable, 3, 10);
		world.AddStructure("BRIDGE", StructureData.Types.Bridge, StructureData.States.Unlockable, 2, 0);
		Structure shed = world.Game.StructureSystem.CreateObject("SHED", 8, 8).GetComponent<Structure>();
		Structure bridge = world.Game.StructureSystem.CreateObject("BRIDGE", 12, 8).GetComponent<Structure>();

		TestWorld.Set(BuildProfile.Instance, "structuresUpgraded", true);
		Manager<DebugManager>.Instance.StartDebugging();
		Assert.Equal(2, shed.StageIndex);
		Assert.Equal(0, bridge.StageIndex);

		TestWorld.Set(BuildProfile.Instance, "structuresUpgraded", false);
		TestWorld.Set(BuildProfile.Instance, "structuresUnlocked", true);
		Manager<DebugManager>.Instance.StartDebugging();
		Assert.Equal(1, bridge.StageIndex);
		Assert.True(bridge.LastStage);
	}
}
