/*
 * Picks the lowest-PriorityIndex suggestable equipment item and places a suggestion button at that
 * item's available target. This happens only in the default menu mode with equipment owned, the
 * equipment button idle and the player active. Update recomputes every item's action location when
 * the character, input or rotation changes, while a catching item is suggested, or after
 * UpdateSuggestions. It then hides the button on farm ground, while a floater is moving, on water
 * or on the drop indicator's tile. UpdateTarget attaches a floater to the entity on the target
 * tile, or to the item itself, and refreshes the interaction indicator's floater for it.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SuggestionIndicator : AreaIndicator {
	private Item suggestedEquipment;
	private Vector3 lastCharPos;
	private Vector3 lastClickPos;

	/// <summary>
	/// Set by UpdateSuggestions to force one recomputation on the next Update, then cleared.
	/// </summary>
	private bool doUpdate;


	public SuggestionIndicator( Transform _indicator, Character _character, bool _hasFloaters, bool _hasMovableFloater = true, ButtonFloater.ButtonFloaterTypes _buttonFloaterType = default(ButtonFloater.ButtonFloaterTypes), Dictionary<string,Entity> _targets = null ) : base(_indicator, _character, _hasFloaters, _buttonFloaterType, _hasMovableFloater, _targets) {
	}

	public override void Update( Vector3 _targetArea = new Vector3() ) {
		showIndicator = true;
		if ( Manager<MenuManager>.Instance.InGameMenu.MenuMode == InGameMenu.MenuModes.Default && !Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.Updating && Manager<GameManager>.Instance.ItemSystem.Equipment.Objects.IsFilled() && !Manager<GameManager>.Instance.Player.IsInactive ) {
			if ( lastCharPos != character.CenterPosition || character.IsRotating || lastClickPos != Manager<GameManager>.Instance.InputSystem.InputPosition || Manager<GameManager>.Instance.InputSystem.TouchEnded() || suggestedEquipment != null && suggestedEquipment.CurrentStage.EquipmentData.Action == ItemEquipmentData.Actions.Catching || doUpdate) {
				// Locations are measured from the last clicked tile, or from the character when no
				// tile was clicked and it is still zero.
				Manager<GameManager>.Instance.ItemSystem.Equipment.Objects.ForEach(i => GridData.UpdateActionLocation(character.WorldLayer, ( Manager<GameManager>.Instance.Player.Controls.LastClickedTile != Vector3.zero ) ? Manager<GameManager>.Instance.Player.Controls.LastClickedTile : character.CachedTransform.position, Vector3.zero, i, true ) );
				lastCharPos = character.CenterPosition;
				lastClickPos = Manager<GameManager>.Instance.InputSystem.InputPosition;
				doUpdate = false;
			}

			List<Item> suggestableItems = Manager<GameManager>.Instance.ItemSystem.Equipment.Objects.FindAll(i => i.CurrentStage.EquipmentData.IsSuggestable);
			// Ascending order, so the smallest PriorityIndex wins: items with 1 and 3 suggest the
			// one with 1.
			suggestableItems.Sort(SortByPriority);
			_targetArea = suggestableItems.IsFilled() ? UpdateButton(suggestableItems[0]) : ResetButton();

			// Hidden when either the clicked tile or the target is farm ground and the two are
			// different tiles.
			if (( Manager<GameManager>.Instance.Player.World3D.WorldData.IsFarmGroundAt(( int )Manager<GameManager>.Instance.Player.Controls.LastClickedTile.x, ( int )Manager<GameManager>.Instance.Player.Controls.LastClickedTile.z) ||
			    Manager<GameManager>.Instance.Player.World3D.WorldData.IsFarmGroundAt(( int )_targetArea.x, ( int )_targetArea.z)) &&
			    !GridData.IsSameTile(_targetArea, Manager<GameManager>.Instance.Player.Controls.LastClickedTile)) {

				_targetArea = ResetButton();

			} else if ( FloaterObject.MovingFloaterObject != null ) {
				_targetArea = ResetButton();
			}
		} else {
			_targetArea = ResetButton();
		}

		// don't show suggested equipment on the same location as the drop indicator, and don't show buttons on water
		if ( Manager<GameManager>.Instance.Player.AreaIndicators.DropIndicator.TargetArea == _targetArea || 
		   Manager<GameManager>.Instance.ExteriorWorldData.IsWaterAt( Mathf.RoundToInt( _targetArea.x ), Mathf.RoundToInt( _targetArea.z ) ) )
			showIndicator = false;

		base.Update( _targetArea );
	}

	private Vector3 UpdateButton( Item item ) {
		Manager<MenuManager>.Instance.QuickEquipment.UpdateSuggested(item);
		suggestedEquipment = item;
		return item.CurrentStage.EquipmentData.AvailableTarget;
	}

	private Vector3 ResetButton() {
		Manager<MenuManager>.Instance.QuickEquipment.UpdateSuggested(null);
		suggestedEquipment = null;
		// Zero means no target; UpdateTarget then falls back to the base handling.
		return Vector3.zero;
	}

	protected override void UpdateTarget() {
		if ( targetArea != Vector3.zero && suggestedEquipment != null ) {
			ObjectTileData data = character.World3D.WorldData.GetObjectTileDataLayer(targetArea, character.WorldLayer);
			// Prefers the entity standing on the tile and falls back to the suggested item.
			Entity target = ( data != null && data.EntityObject != null ) ? data.EntityObject : (Entity)suggestedEquipment;
			UpdateTarget( suggestedEquipment.Data.ID, target );

			// If the interaction indicator already keys a floater by this entity's property name
			// but for another entity, it is rebuilt for this one as suggested, only when the
			// entity is interactable.
			if ( Manager<GameManager>.Instance.Player.AreaIndicators.InteractionIndicator.Floaters.ContainsKey( target.PropertyName ) ) {
				if ( Manager<GameManager>.Instance.Player.AreaIndicators.InteractionIndicator.Floaters[target.PropertyName].Entity != target ) {
					if ( target.Interactable ) {
						Manager<GameManager>.Instance.Player.AreaIndicators.InteractionIndicator.Floaters[target.PropertyName] = base.GetButtonFloater( target.PropertyName, target, true);
					}
				}
			}

			// Static button floaters are also told which item is suggested.
			if ( Floater.Type == FloaterObjects.FloaterTypes.StaticButtonFloater ) {
				((StaticButtonFloater)Floater).UpdateItem( suggestedEquipment );
			}
		} else {
			base.UpdateTarget();
		}
	}

	protected override ButtonFloater GetButtonFloater( string id, Entity entity, bool suggested = false) {
		// The id argument is ignored; the floater is keyed by the suggested item's ID, so
		// suggestedEquipment must be set, which UpdateTarget checks before calling.
		return entity.FloaterData.Add(FloaterObjects.FloaterTypes.AnimatedButtonFloater, suggestedEquipment.Data.ID, ButtonFloater.ButtonFloaterTypes.SuggestedEquipment, true) as ButtonFloater;
	}

	public void UpdateSuggestions() {
		doUpdate = true;
	}

	private int SortByPriority( Item a, Item b ) {
		return a.CurrentStage.EquipmentData.PriorityIndex.CompareTo(b.CurrentStage.EquipmentData.PriorityIndex);
	}
}
