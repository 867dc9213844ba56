/*
 * Describes the edge between two ground types: its transition type, its rotation, the ground on
 * this side and the ground on the other side. The constructor stores these and derives whether the
 * transition can be shoveled. ToString turns the four values into a readable key using the world
 * system's naming methods.
 */
using UnityEngine;

public class GroundTransition
{
    public WorldData.TransitionType Type;
    public WorldData.TransitionRotation Rotation;

    public WorldData.GroundType MyGroundType;
    public WorldData.GroundType OtherGroundType;

    public bool IsShovable = true;

    public GroundTransition (WorldData.TransitionType _type, WorldData.TransitionRotation _rotation, WorldData.GroundType _myGroundType, WorldData.GroundType _otherGroundType)
    {
        Type = _type;
        Rotation = _rotation;
        MyGroundType = _myGroundType;
        OtherGroundType = _otherGroundType;

        // A transition can be shoveled only when neither side is STONE, so any ground meeting
        // STONE gives false.
        IsShovable = (_myGroundType != WorldData.GroundType.STONE && _otherGroundType != WorldData.GroundType.STONE);
    }

    public override string ToString()
    {
        // The key joins the four names with underscores in this order: this ground, other ground,
        // transition type, rotation.
        return Manager<GameManager>.Instance.WorldSystem.GetGroundTypeName(MyGroundType) + "_" + Manager<GameManager>.Instance.WorldSystem.GetGroundTypeName(OtherGroundType) + "_" + Manager<GameManager>.Instance.WorldSystem.GetTransitionTypeName(Type) + "_" + Manager<GameManager>.Instance.WorldSystem.GetTransitionRotationName(Rotation);
    }
}
