/*
 * Keeps a character on the ground by casting rays straight down onto one layer mask ahead of it,
 * and turns it when no ground is found. TargetOnFloor is the entry point. It takes a short step
 * toward the player's control target and checks for ground there. It then either accepts the move
 * or calls Slide to turn toward whichever side still has ground. AbleToMove checks two points
 * beside the current facing, after ForceRotate has rejected headings more than 135 degrees from
 * the target direction. The direction, right and rayOrigin fields are written by TargetOnFloor and
 * read by Slide and ForceRotate. Outside, the probes sit wider apart.
 */
using System;
using UnityEngine;

public class HandleCollision
{
    private Vector3 rayDirection = Vector3.down;
    private Vector3 rayOffset = new Vector3(0.0f, 0.75f, 0.0f);
    /// <summary>
    /// Layer mask for every raycast here; only colliders on it count as ground.
    /// </summary>
    private int groundLayer = 512;
    /// <summary>
    /// Sideways spacing of AbleToMove's two probes, wider outside than inside.
    /// </summary>
    private float edgeOffset = 0.35f;
    private float insideEdgeOffset = 0.1f;
    private float returnSpeed = 7f;
    private Character character;
    private Transform transform;
    private Vector3 direction = Vector3.zero;
    private Vector3 right = Vector3.zero;
    private Vector3 rayOrigin = Vector3.zero;
    private Vector3 tempDirection = Vector3.zero;
    private Vector3 tempRay = Vector3.zero;
    private float angle;
    private float angleDiff;
    private RaycastHit hitA;
    private RaycastHit hitB;
    private float rotationOffset;

    public HandleCollision(Character _character, Transform _transform)
    {
        this.character = _character;
        this.transform = _transform;
    }

    public float RotationOffset
    {
        set
        {
            this.rotationOffset = value;
        }
    }

    /// <summary>
    /// Navigating skips all checks. Otherwise the direction is 0.75 units toward the target, and
    /// right is perpendicular to it, doubled outside.
    /// </summary>
    public bool TargetOnFloor()
    {
        if (this.character.Mode == Character.Modes.Navigating)
            return true;
        this.direction = (((Player)this.character).Controls.TargetPoint - this.transform.position).normalized * 0.75f;
        this.right.x = this.direction.z * (this.character.Outside ? 2f : 1f);
        this.right.z = -this.direction.x * (this.character.Outside ? 2f : 1f);
        this.rayOrigin = this.transform.position + this.direction + this.rayOffset;
        this.hitA = this.Raycast(this.rayOrigin, this.rayDirection, this.groundLayer);
        if ((UnityEngine.Object)this.hitA.collider != (UnityEngine.Object)null && this.AbleToMove())
            return true;
        return this.Slide(1f) && this.AbleToMove();
    }

    public bool AbleToMove()
    {
        this.tempDirection = this.transform.forward * 0.5f;
        if (this.ForceRotate())
        {
            return false;
        }
        this.tempRay = this.transform.position + this.tempDirection + this.rayOffset;
        this.hitA = this.Raycast(this.tempRay + this.transform.right * (this.character.Outside ? this.edgeOffset : this.insideEdgeOffset), this.rayDirection, this.groundLayer);
        this.hitB = this.Raycast(this.tempRay - this.transform.right * (this.character.Outside ? this.edgeOffset : this.insideEdgeOffset), this.rayDirection, this.groundLayer);
        return (UnityEngine.Object)this.hitA.collider != (UnityEngine.Object)null && (UnityEngine.Object)this.hitB.collider != (UnityEngine.Object)null;
    }

    /// <summary>
    /// Tries the right side first, then the left, turning with an offset of 30 degrees outside or
    /// 15 inside plus rotationOffset. Returns false when neither side has ground. factor scales the
    /// turn speed.
    /// </summary>
    public bool Slide(float factor = 1f)
    {
        this.hitA = this.Raycast(this.rayOrigin + this.right - this.direction * (this.character.Outside ? 0.33f : 0.0f), this.rayDirection, this.groundLayer);
        if ((UnityEngine.Object)this.hitA.collider != (UnityEngine.Object)null)
            this.character.RotateTowardsPoint(this.rayOrigin + this.right - this.direction * (this.character.Outside ? 0.33f : 0.0f), this.returnSpeed * factor, (float)((this.character.Outside ? 30 : 15) + (double)this.rotationOffset));
        else
        {
            this.hitB = this.Raycast(this.rayOrigin - this.right - this.direction * (this.character.Outside ? 0.33f : 0.0f), this.rayDirection, this.groundLayer);
            if ((UnityEngine.Object)this.hitB.collider != (UnityEngine.Object)null)
                this.character.RotateTowardsPoint(this.rayOrigin - this.right - this.direction * (this.character.Outside ? 0.33f : 0.0f), this.returnSpeed * factor, (float)((this.character.Outside ? -30 : -15) + (double)this.rotationOffset));
            else
                return false;
        }
        return true;
    }

    /// <summary>
    /// For example, facing 0 degrees with the target at 170 gives a difference beyond 135, so it
    /// slides at six times the speed and blocks movement.
    /// </summary>
    public bool ForceRotate()
    {
        this.angleDiff = Mathf.DeltaAngle(this.GetAngleFromDiff(this.tempDirection.x, this.tempDirection.z), this.GetAngleFromDiff(this.direction.x, this.direction.z));
        if (this.angleDiff <= 135f && this.angleDiff >= -135f)
            return false;
        this.Slide(6f);
        return true;
    }

    /// <summary>
    /// Maps the Atan2 heading into 0 to 360 degrees.
    /// </summary>
    public float GetAngleFromDiff(float x, float z)
    {
        this.angle = Mathf.Atan2(x, z) * 57.29578f;
        return this.angle >= 0f ? this.angle : this.angle + 360f;
    }

    /// <summary>
    /// Ray length is rayOffset.y + 1 = 1.75, so a ray starting 0.75 up reaches 1 unit below the
    /// pivot. With no hit, the returned collider is null.
    /// </summary>
    public RaycastHit Raycast(Vector3 origin, Vector3 direction, int layer)
    {
        RaycastHit hitInfo;
        Ray ray = new Ray(origin, direction);
        Physics.Raycast(ray, out hitInfo, this.rayOffset.y + 1f, layer);
        return hitInfo;
    }
}
