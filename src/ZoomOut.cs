/// <summary>
/// A camera transition that sets hidesNearbyObjects and eases its progress along a cosine curve,
/// slow at start and end, before handing off to CameraTransition.
/// </summary>
public class ZoomOut : CameraTransition
{
	public ZoomOut(UnityEngine.Vector3 _positionOffsetStart, UnityEngine.Vector3 _positionOffsetEnd, float _cameraDistanceStart, float _cameraDistanceEnd, UnityEngine.Vector3 _cameraEulerAnglesStart, UnityEngine.Vector3 _cameraEulerAnglesEnd, float _fovStart, float _fovEnd, float _totalTime) : base(_positionOffsetStart, _positionOffsetEnd, _cameraDistanceStart, _cameraDistanceEnd, _cameraEulerAnglesStart, _cameraEulerAnglesEnd, _fovStart, _fovEnd, _totalTime)
	{
		base.hidesNearbyObjects = true;
	}

	public override void AdvanceTransition(UnityEngine.Camera camera, bool handleLerp = true)
	{
		if (handleLerp)
		{
			// Progress 0.75 gives about 0.854, and the lerp value is set only when handleLerp is
			// true.
			base.lerpPosition = 0.5f - UnityEngine.Mathf.Cos(-base.percentageComplete * UnityEngine.Mathf.PI) * 0.5f;
		}
		base.AdvanceTransition(camera, !handleLerp);
	}
}
