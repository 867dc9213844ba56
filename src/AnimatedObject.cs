/*
 * Pooled UI-space object that is marked occupied and enabled on Initialize, placed through
 * GetPosition, and released by Clear. An optional sparkle particle is kept across reuses: Clear
 * detaches it through StopParticle, and the next Initialize re-attaches it.
 */
using UnityEngine;

public class AnimatedObject : UIObject
{
    protected AnimatedObjects.AnimationTypes type;

    protected ParticleHandler uiSparkle;

    public AnimatedObjects.AnimationTypes Type
    {
        get { return type; }
    }

    /// <summary>
    /// The angle and scale parameters default to default(Vector3), so a caller that omits
    /// _startScale gets a zero scale.
    /// </summary>
    public virtual void Initialize(AnimatedObjects.AnimationTypes _type, Vector3 _startPosition, Vector3 _startEulerAngles = default(Vector3), Vector3 _startScale = default(Vector3), bool _isWorldTransform = true, bool _createSparkle = true)
    {
        type = _type;
        occupationState = OccupationStates.Occupied;
        Enable();

        // A sparkle created here starts in mode None. A kept sparkle, detached by an earlier
        // StopParticle, is re-parented, reset to the local origin and set to Emit.
        if (uiSparkle == null && _createSparkle)
            uiSparkle = GameResources.CreateParticle("UI_SPARKLE", CachedTransform, Vector3.zero, ParticleHandler.ParticleMode.None, 0, 0).GetComponent<ParticleHandler>();
        else if (_createSparkle)
        {
            uiSparkle.CachedTransform.parent = CachedTransform;
            uiSparkle.CachedTransform.ResetLocal();
            uiSparkle.HandleMode(ParticleHandler.ParticleMode.Emit);
        }

        CachedTransform.position = GetPosition(_startPosition, _isWorldTransform);
        CachedTransform.localEulerAngles = _startEulerAngles;
        CachedTransform.localScale = _startScale;
    }

    /// <summary>
    /// Maps a point seen by the game camera to the same viewport spot under the animation camera.
    /// For example, a world point at viewport (0.5, 0.5) lands at the animation camera's centre,
    /// with z forced to 0.
    /// </summary>
    public Vector3 GetPosition(Vector3 _startPosition, bool _isWorldTransform = true)
    {
        if (_isWorldTransform)
        {
            Vector3 viewPoint = Manager<GameManager>.Instance.CameraSystem.GameCamera.WorldToViewportPoint(_startPosition);
            _startPosition = Manager<MenuManager>.Instance.AnimationObjects.AnimationCamera.ViewportToWorldPoint(viewPoint);
            _startPosition.z = 0;
        }

        return _startPosition;
    }

    public override void Clear()
    {
        base.Clear();
        StopParticle();
        occupationState = OccupationStates.Free;
        Disable();
    }

    public void StopParticle()
    {
        if (uiSparkle != null && uiSparkle.CachedTransform.parent != null)
        {
            uiSparkle.HandleMode(ParticleHandler.ParticleMode.Stop);
            uiSparkle.CachedTransform.parent = null;
        }
    }
}
