/*
 * Sends the player or an NPC on a forced navigation toward another target. ExecuteForcedNavigation
 * first resolves a destination from the "to" type (an NPC's position, the player's position or a
 * configured point on the ground plane). It then builds path settings with forced navigation and a
 * look-at on that destination, and finally starts navigation on the mover chosen by the "from"
 * type.
 */
using UnityEngine;

public class TutorialStepPartForceNavigation : TutorialStepExecutePart
{

	#region properties
	
	[SerializeField] private NavigationTargetTypes navigationFromTargetType;
	[SerializeField] private NavigationTargetTypes navigationToTargetType;
	[SerializeField] private NPC.NPCType navigationTargetFromNpcType;
	[SerializeField] private NPC.NPCType navigationTargetToNpcType;
	[SerializeField] private Vector2 navigationTargetPosition;
	
	public NavigationTargetTypes NavigationFromTargetType
	{
		get { return navigationFromTargetType; }
		set { navigationFromTargetType = value; }
	}

	public NavigationTargetTypes NavigationToTargetType
	{
		get { return navigationToTargetType; }
		set { navigationToTargetType = value; }
	}

	public NPC.NPCType NavigationTargetFromNpcType
	{
		get { return navigationTargetFromNpcType; }
		set { navigationTargetFromNpcType = value; }
	}

	public NPC.NPCType NavigationTargetToNpcType
	{
		get { return navigationTargetToNpcType; }
		set { navigationTargetToNpcType = value; }
	}

	public Vector2 NavigationTargetPosition
	{
		get { return navigationTargetPosition; }
		set { navigationTargetPosition = value; }
	}
	#endregion
	#region methods
	
	public override void Execute(bool priority)
	{
		ExecuteForcedNavigation();
		base.Execute(priority);
	}
	
	private void ExecuteForcedNavigation()
	{
		HandlePath.PathSettings settings = new HandlePath.PathSettings();
        settings.ForcedNavigation = true;
		// The destination stays at the origin if no NPC of the chosen type is found.
		Vector3 targetPosition = Vector3.zero;
			
			switch (NavigationToTargetType)
			{
				case NavigationTargetTypes.NPC:
					
					foreach (NPC npc in Manager<GameManager>.Instance.NPCs.Values)
					{
						if (npc.npcType == NavigationTargetToNpcType)
						{
							targetPosition = npc.CachedTransform.position;
							// This break leaves only the foreach, so the first NPC of that type
							// wins, and the switch's own break follows.
							break;
						}
					}
					break;

				case NavigationTargetTypes.Player:
					
					targetPosition = Manager<GameManager>.Instance.Player.CachedTransform.position;
					break;
				case NavigationTargetTypes.Position:
					
					// The Vector2 maps onto the XZ plane with height 0: x stays x and y becomes z,
					// so (3, 5) gives (3, 0, 5).
					targetPosition = new Vector3(navigationTargetPosition.x, 0, navigationTargetPosition.y);
					
					break;
			}

			settings.LookAtOnComplete = true;
			settings.LookAtOnCompletePosition = targetPosition;
			
			// Position has no case here, so a "from" type of Position starts no navigation.
			switch (navigationFromTargetType)
			{
				case NavigationTargetTypes.NPC:
					
					foreach (NPC npc in Manager<GameManager>.Instance.NPCs.Values)
					{
						if (npc.npcType == navigationTargetFromNpcType)
						{
							npc.SetNavigating(targetPosition, settings);
							break;
						}
					}
					break;
				
				case NavigationTargetTypes.Player:
					
					Manager<GameManager>.Instance.Player.SetNavigating(targetPosition, settings);
					break;
			}
	}

	public override void CleanupPart()
	{
		base.CleanupPart();
	}
	#endregion

	#region enums
	
	public enum NavigationTargetTypes
	{
		Player,
		NPC,
		Position,
	}

	#endregion
}
