/*
 * Keeps an area indicator and a single "MOVE" floater on whatever entity the player is currently
 * moving, but only while the in-game menu is in tool mode. In any other mode the floaters are
 * cleared and the base indicator is updated at zero. Update derives the target area from the
 * moving target. It uses the target's transform when the "MOVE" floater is handling movement,
 * otherwise its center position. It raises the area by a surface offset when the tile below
 * qualifies. UpdateTarget keeps the "MOVE" entry in step with the moving target, building floaters
 * through GetButtonFloater.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MoveIndicator : AreaIndicator {
	public MoveIndicator( Transform _indicator, Character _character, bool _hasFloaters, bool _hasMovableFloater = true, ButtonFloater.ButtonFloaterTypes _buttonFloaterType = ButtonFloater.ButtonFloaterTypes.Move, Dictionary<string,Entity> _targets = null ) : base(_indicator, _character, _hasFloaters, _buttonFloaterType, _hasMovableFloater, _targets) {
	}

	protected override void UpdateTarget() {
		if (Manager<MenuManager>.Instance.InGameMenu.MenuMode != InGameMenu.MenuModes.ToolMode) {
			Clear();
			return;
		}

		if ( Manager<GameManager>.Instance.Player.Controls.MovingTarget != null ) {
			UpdateTarget( "MOVE", Manager<GameManager>.Instance.Player.Controls.MovingTarget );
		}
	}

	/// <summary>
	/// The floater is added the first time an id is seen. After that it is replaced only when the
	/// stored floater belongs to a different entity. A null entity empties the existing floater at
	/// a zero position instead of removing the key, and a null stored floater is left as it is.
	/// </summary>
	protected override void UpdateTarget( string id, Entity entity ) {
		if (!Floaters.ContainsKey(id)) {
			Floaters.Add(id, GetButtonFloater( id, entity ) );
		} else {
			if (Floaters[id] != null && Floaters[id].Entity != entity) {
				if (entity != null) {
					Floaters[id] = GetButtonFloater( id, entity );
				} else {
					Floaters[id].UpdateFloater(null, Vector3.zero);
				}
			}
		}
	}

	public override void Update( Vector3 _targetArea = new Vector3() ) {
		showIndicator = true;
		// The argument is discarded, so the area is rebuilt each call and stays at zero when
		// nothing is being moved.
		_targetArea = Vector3.zero;
		if (Manager<MenuManager>.Instance.InGameMenu.MenuMode != InGameMenu.MenuModes.ToolMode) {
			base.Update( Vector3.zero );
			return;
		}

		if (((Player)character).Controls.MovingTarget != null) {
			if ( Floaters.ContainsKey("MOVE") && Floaters["MOVE"].IsHandlingMovement ) {

				_targetArea = GridData.GetGridLocation( character.WorldLayer, Manager<GameManager>.Instance.Player.Controls.MovingTarget.CachedTransform, "Move");

				ObjectTileData tileData = Manager<GameManager>.Instance.Player.World3D.WorldData.GetObjectTileDataLayer(_targetArea, Manager<GameManager>.Instance.Player.WorldLayer);

				// Lifted by the surface offset of the item on the tile only when that tile is flat
				// and the moving target is placeable.
				if (tileData != null && tileData.IsFlatSurface && ((Player)character).Controls.MovingTarget.CurrentStage.WorldData.IsPlacable) {
					_targetArea += new Vector3( 0, tileData.EntityObject.Item.CurrentStage.WorldData.SurfaceOffset, 0 );
				}
			} else {
				_targetArea = GridData.GetGridPosition( character.WorldLayer, ((Player)character).Controls.MovingTarget.CenterPosition);

				ObjectTileData tileData = Manager<GameManager>.Instance.Player.World3D.WorldData.GetObjectTileDataLayer(_targetArea, Manager<GameManager>.Instance.Player.WorldLayer);

				// On the center-position path the lift applies only when the tile's item names the
				// moving target itself as its linked item.
				if ( tileData != null && tileData.EntityObject != null && tileData.EntityObject.Item != null && tileData.EntityObject.Item.CurrentStage.WorldData.LinkedItem != null && ((Player)character).Controls.MovingTarget == tileData.EntityObject.Item.CurrentStage.WorldData.LinkedItem ) {
					_targetArea += new Vector3( 0, tileData.EntityObject.Item.CurrentStage.WorldData.SurfaceOffset, 0 );
				}
			}
		}

		base.Update(_targetArea);
	}

	protected override ButtonFloater GetButtonFloater ( string id, Entity entity, bool suggested = false) {
		return entity.FloaterData.Add(FloaterObjects.FloaterTypes.ToolModeFloater, id, buttonFloaterType, suggested) as ButtonFloater;
	}
}
