/// <summary>
/// A camera transition that sets hidesNearbyObjects and ignoreBuildings, easing its progress along
/// a cosine curve before passing control to CameraTransition.
/// </summary>
public class ExitInterior2 : CameraTransition
{
	public ExitInterior2(UnityEngine.Vector3 _positionOffsetStart, UnityEngine.Vector3 _positionOffsetEnd, float _cameraDistanceStart, float _cameraDistanceEnd, UnityEngine.Vector3 _cameraEulerAnglesStart, UnityEngine.Vector3 _cameraEulerAnglesEnd, float _fovStart, float _fovEnd, float _totalTime) : base(_positionOffsetStart, _positionOffsetEnd, _cameraDistanceStart, _cameraDistanceEnd, _cameraEulerAnglesStart, _cameraEulerAnglesEnd, _fovStart, _fovEnd, _totalTime)
	{
		base.hidesNearbyObjects = true;
		base.ignoreBuildings = true;
	}

	public override void AdvanceTransition(UnityEngine.Camera camera, bool handleLerp = true)
	{
		if (handleLerp)
		{
			// 0.5 - cos(p·π)·0.5 maps progress 0, 0.5 and 1 to 0, 0.5 and 1, with slow movement at
			// both ends.
			base.lerpPosition = 0.5f - UnityEngine.Mathf.Cos(-base.percentageComplete * UnityEngine.Mathf.PI) * 0.5f;
		}
		// Passes false when this override has already set lerpPosition, and true when the caller
		// asked it not to.
		base.AdvanceTransition(camera, !handleLerp);
	}
}
