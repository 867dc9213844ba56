using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The intro's tutorial steps, started with the game, moved on by the guide's introduction
/// and ended with the intro; and the step parts and conditions the tutorial creates by name from
/// its enums.
/// </summary>
public class TutorialTests : GameTest
{
	[Fact]
	public void IntroStepsRunFromTheStartToTheEndOfTheIntro()
	{
		StartOwned();
		Play();
		TutorialManager tutorial = Manager<TutorialManager>.Instance;
		NPC guide = Manager<GameManager>.Instance.NPCs[NPC.NPCType.PigFemale];
		TutorialInfo steps = tutorial.TutorialInfo;
		Assert.True(tutorial.IsTutorialActive);
		Assert.True(steps.Started);
		int events = GameAnalyticsSDK.GameAnalytics.Events.Count;

		Talk(guide, 1);
		Assert.False(steps.Started);
		Assert.True(tutorial.CurrentTutorialQuest.ObjectiveComplete);
		Assert.Contains("progression:Complete:Tutorial:", GameAnalyticsSDK.GameAnalytics.Events.Skip(events));
		Talk(guide);
		RunThrough(() => !tutorial.IntroTutorial, 1);

		Assert.False(tutorial.IsTutorialActive);
		Assert.Null(tutorial.CurrentTutorialQuest);
		Assert.False(tutorial.RestrictedMovement);
		Assert.True(Manager<MenuManager>.Instance.InGameMenu.InventoryButton.gameObject.activeSelf);
	}

	/// <summary>
	/// The game's classes derived from the given base whose names start with the prefix.
	/// </summary>
	private static List<Type> Classes(Type baseType, string prefix)
	{
		return new List<Type>(typeof(TutorialStep).Assembly.GetTypes()).FindAll(t => baseType.IsAssignableFrom(t) && t != baseType && !t.IsAbstract && t.Name.StartsWith(prefix));
	}

	/// <summary>
	/// TutorialStepExecute.UpdateCompletionType/UpdateCleanType/UpdateFailedType create the condition
	/// "TutorialStepCompleteCondition" / "TutorialStepFailedCondition" + Condition value by name.
	/// </summary>
	[Fact]
	public void EveryConditionClassResolvesFromItsConditionMember()
	{
		TutorialStepExecute step = ScriptableObject.CreateInstance<TutorialStepExecute>();
		step.Init(ScriptableObject.CreateInstance<TutorialInfo>());

		foreach (Type condition in Classes(typeof(TutorialStepCompleteCondition), "TutorialStepCompleteCondition"))
		{
			TutorialStep.Condition member = (TutorialStep.Condition)Enum.Parse(typeof(TutorialStep.Condition), condition.Name.Substring("TutorialStepCompleteCondition".Length));
			step.UpdateCompletionType(member);
			Assert.IsType(condition, step.CompleteCondition);
			Assert.Same(step, step.CompleteCondition.Step);
		}

		foreach (Type condition in Classes(typeof(TutorialStepFailedCondition), "TutorialStepFailedCondition"))
		{
			TutorialStep.Condition member = (TutorialStep.Condition)Enum.Parse(typeof(TutorialStep.Condition), condition.Name.Substring("TutorialStepFailedCondition".Length));
			step.UpdateFailedType(member, 0);
			Assert.IsType(condition, step.FailedConditions[0]);
		}
	}

	/// <summary>
	/// Both step kinds create their parts as "TutorialStepPart" + PartTypes value; every value needs
	/// its class, and every part class its value.
	/// </summary>
	[Fact]
	public void EveryStepPartTypeResolvesToItsPartClass()
	{
		TutorialStepExecute execute = ScriptableObject.CreateInstance<TutorialStepExecute>();
		execute.AddTutorialStepPart(0);
		foreach (TutorialStepExecutePart.PartTypes type in Enum.GetValues(typeof(TutorialStepExecutePart.PartTypes)))
		{
			execute.UpdateStepPartType(0, type);
			Assert.NotNull(execute.TutorialStepParts[0]);
			Assert.Equal("TutorialStepPart" + type, execute.TutorialStepParts[0].GetType().Name);
		}

		TutorialStepCheck check = ScriptableObject.CreateInstance<TutorialStepCheck>();
		check.AddTutorialStepPart(0);
		foreach (TutorialStepCheckPart.PartTypes type in Enum.GetValues(typeof(TutorialStepCheckPart.PartTypes)))
		{
			check.UpdateStepPartType(0, type);
			Assert.Equal("TutorialStepPart" + type, check.TutorialStepParts[0].GetType().Name);
			Assert.Equal(type, check.TutorialStepParts[0].PartType);
			Assert.Equal(check.TutorialStepParts[0].ReturnPossibleOutcomes().Length, check.TutorialStepParts[0].PossibleOutcomeNames.Count);
		}

		int partTypes = Enum.GetValues(typeof(TutorialStepExecutePart.PartTypes)).Length + Enum.GetValues(typeof(TutorialStepCheckPart.PartTypes)).Length;
		Assert.Equal(partTypes, Classes(typeof(TutorialStepExecutePart), "TutorialStepPart").Count + Classes(typeof(TutorialStepCheckPart), "TutorialStepPart").Count);
	}
}
