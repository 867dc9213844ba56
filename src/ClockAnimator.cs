/*
 * Every frame, rotates the hour and minute hands from local time, at 30 degrees per hour and 6 per
 * minute.
 */
using UnityEngine;

public class ClockAnimator : MonoBehaviour 
{
	public Transform hours, minutes;

	private float hoursToDegrees = 360 / 12;
	private float minutesToDegrees = 360 / 60;

	private void Update()
	{
		hours.localRotation = Quaternion.Euler(0, 180f, TimeData.LocalTime.Hour * -hoursToDegrees);
		minutes.localRotation = Quaternion.Euler(0, 180f, TimeData.LocalTime.Minute * -minutesToDegrees);
	}
}
