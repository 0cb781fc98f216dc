/*
 * A simplified suspension for the display car, with no grip, steering or drive. Each step it pins
 * the wheel's local x and z and zero rotation, places the wheel on the ground with a downward ray,
 * clamps travel to the suspension range and pushes spring and damper forces along world up into
 * the rigidbody on Vehicle_Show.CarTransform. That transform must already be set by
 * Vehicle_Show.OnEnable. Ray length and placement scale with the parent's localScale.y.
 */
using System;
using UnityEngine;

[Serializable]
public class Wheel_Show : MonoBehaviour
{
	public float spring;

	public float damper;

	public float suspension_start;

	public float suspension_distance;

	public float radius;

	[HideInInspector]
	public float suspension_state;

	[HideInInspector]
	public float weight;

	[HideInInspector]
	public float move_y;

	[HideInInspector]
	public float prev_y;

	[NonSerialized]
	public static RaycastHit hit;

	[NonSerialized]
	public static Vector3 Up = new Vector3(0, 1, 0);

	[HideInInspector]
	public float pos_x;

	[HideInInspector]
	public float pos_z;

	public virtual void Start()
	{
		pos_x = transform.localPosition.x;
		pos_z = transform.localPosition.z;
		move_y = 0;
		prev_y = 0;
	}

	public virtual void FixedUpdate()
	{
		Vector3 localEulerAngles = transform.localEulerAngles;
		localEulerAngles.x = 0;
		transform.localEulerAngles = localEulerAngles;
		localEulerAngles = transform.localEulerAngles;
		localEulerAngles.z = 0;
		transform.localEulerAngles = localEulerAngles;
		localEulerAngles = transform.localEulerAngles;
		localEulerAngles.y = 0;
		transform.localEulerAngles = localEulerAngles;
		Vector3 localPosition = transform.localPosition;
		localPosition.x = pos_x;
		transform.localPosition = localPosition;
		localPosition = transform.localPosition;
		localPosition.z = pos_z;
		transform.localPosition = localPosition;
		move_y = transform.localPosition.y - prev_y;
		prev_y = transform.localPosition.y;
		// Ray length is the radius plus the travel still left before full droop, scaled. For
		// example, radius 0.4, state 0.1 and distance 0.3 give 0.6 times the scale.
		if (Physics.Raycast(transform.position, -transform.up, out hit, (radius - suspension_state + suspension_distance) * transform.parent.localScale.y))
		{
			transform.position = hit.point + radius * transform.up * transform.parent.localScale.y;
		}
		else
		{
			localPosition = transform.localPosition;
			localPosition.y = suspension_start - suspension_distance;
			transform.localPosition = localPosition;
		}
		// Clamped to 0..suspension_distance, with the wheel moved back to the limit it crossed.
		suspension_state = suspension_start - transform.localPosition.y;
		if (!(suspension_state <= suspension_distance))
		{
			suspension_state = suspension_distance;
			localPosition = transform.localPosition;
			localPosition.y = suspension_start - suspension_state;
			transform.localPosition = localPosition;
		}
		if (!(suspension_state >= 0))
		{
			suspension_state = 0;
			localPosition = transform.localPosition;
			localPosition.y = suspension_start;
			transform.localPosition = localPosition;
		}
		// Load is largest at the top stop and zero at full droop; the tiny non-zero value stands
		// in for zero, as in Wheel_Collider.
		weight = (suspension_distance - suspension_state) / suspension_distance * spring / 9.81f;
		if (weight == 0f)
		{
			weight = 0.0001f;
		}
		if (!(suspension_distance - suspension_state <= 1E-05f))
		{
			// Forces act along world up rather than the wheel's own up.
			Up = new Vector3(0, 1f, 0);
			Vehicle_Show.CarTransform.GetComponent<Rigidbody>().AddForceAtPosition(Up * damper * weight * move_y, transform.position);
			Vehicle_Show.CarTransform.GetComponent<Rigidbody>().AddForceAtPosition(Up * weight * 9.81f, transform.position);
		}
	}
}
