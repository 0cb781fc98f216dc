/*
 * Simulates one wheel each physics step and pushes its forces into the rigidbody of
 * Vehicle_Control.car at the wheel position. It pins the wheel's local pose and places it on the
 * ground with a downward ray and a fan of rays around the tyre. It then clamps travel to the
 * suspension range and turns compression into a load, weight, that scales spring, damper, lateral
 * grip, braking and drive. Grip is shared between sideways and lengthwise demand through
 * slip_ratio, and Rpm is pulled toward move_rpm, the spin that matches road speed. Other code sets
 * power, brake and angle. The static hit, Up, slip_ratio and traction_used are overwritten by
 * every wheel, so they only hold values within one wheel's step.
 */
using System;
using UnityEngine;

[Serializable]
public class Wheel_Collider : MonoBehaviour
{
	public float spring;

	public float damper;

	public float suspension_start;

	public float suspension_distance;

	public float radius;

	public float lateral_grip;

	public float longitudional_grip;

	public Collider col;

	public int wheel_weight;

	[HideInInspector]
	public float power;

	[HideInInspector]
	public float brake;

	[HideInInspector]
	public float lateral_slip;

	[HideInInspector]
	public float longitudional_slip;

	[HideInInspector]
	public float suspension_state;

	[HideInInspector]
	public float weight;

	[HideInInspector]
	public float move_y;

	[HideInInspector]
	public float prev_y;

	[HideInInspector]
	public float temp;

	[HideInInspector]
	public Vector3 velocity;

	[HideInInspector]
	public Vector3 acceleration;

	[HideInInspector]
	public float traction;

	[HideInInspector]
	public Vector3 prev_pos;

	[HideInInspector]
	public Vector3 prev_velocity;

	[NonSerialized]
	public static float traction_used;

	[NonSerialized]
	public static RaycastHit hit;

	[HideInInspector]
	public float Rpm;

	[HideInInspector]
	public float move_rpm;

	[HideInInspector]
	public float angle;

	[NonSerialized]
	public static Vector3 Up = new Vector3(0, 1, 0);

	[NonSerialized]
	public static float slip_ratio;

	[HideInInspector]
	public float pos_x;

	[HideInInspector]
	public float pos_z;

	[HideInInspector]
	public Vector3 rot;

	[HideInInspector]
	public float long_traction;

	public Wheel_Collider()
	{
		temp = 1f;
		velocity = new Vector3(0, 0, 0);
		acceleration = new Vector3(0, 0, 0);
		traction = 1f;
		prev_pos = new Vector3(0, 0, 0);
		prev_velocity = new Vector3(0, 0, 0);
		rot = new Vector3(0, 0, 0);
	}

	public virtual void Start()
	{
		angle = 0;
		pos_x = transform.localPosition.x;
		pos_z = transform.localPosition.z;
		move_y = 0;
		prev_y = 0;
		// Stops the wheel's own collider from colliding with the assigned col.
		Physics.IgnoreCollision(gameObject.GetComponent<Collider>(), col);
		rot = new Vector3(0, 0, 0);
		prev_pos = transform.position;
	}

	public virtual void FixedUpdate()
	{
		// Clears local pitch and roll, applies steering yaw from angle and pins local x and z to
		// their Start values, so only local y is free to move before the ground placement below.
		Vector3 localEulerAngles = transform.localEulerAngles;
		localEulerAngles.x = 0;
		transform.localEulerAngles = localEulerAngles;
		localEulerAngles = transform.localEulerAngles;
		localEulerAngles.z = 0;
		transform.localEulerAngles = localEulerAngles;
		localEulerAngles = transform.localEulerAngles;
		localEulerAngles.y = angle;
		transform.localEulerAngles = localEulerAngles;
		rot.y = angle;
		Vector3 localPosition = transform.localPosition;
		localPosition.x = pos_x;
		transform.localPosition = localPosition;
		localPosition = transform.localPosition;
		localPosition.z = pos_z;
		transform.localPosition = localPosition;
		// Vertical travel since the previous step, in local units; the damper force below uses it
		// directly, not divided by the step time.
		move_y = transform.localPosition.y - prev_y;
		prev_y = transform.localPosition.y;
		// The collider is a trigger except in a step where the wheel hits its top stop, which
		// turns it solid for that step.
		if (!gameObject.GetComponent<Collider>().isTrigger)
		{
			gameObject.GetComponent<Collider>().isTrigger = true;
		}
		// The wheel centre is placed one radius above the ground hit; with no ground within 2
		// units the wheel hangs at full droop.
		if (Physics.Raycast(transform.position, -transform.up, out hit, 2f))
		{
			transform.position = hit.point + radius * transform.up;
		}
		else
		{
			localPosition = transform.localPosition;
			localPosition.y = suspension_start - suspension_distance;
			transform.localPosition = localPosition;
		}
		// Sweeps rays of length radius at 5 to 85 degrees, both forward and back from straight
		// down, and keeps the signed sine of the nearest hit in hit_sin. hit_distance starts at
		// 100, above any hit distance, so the first hit always counts.
		float hit_distance = 100f;
		float hit_sin = 0;
		for (int i = 5; i < 90; i += 5)
		{
			float sin = Mathf.Sin(i * Mathf.Deg2Rad);
			float cos = Mathf.Cos(i * Mathf.Deg2Rad);
			if (Physics.Raycast(transform.position, transform.TransformDirection(0, -cos, sin), out hit, radius) && !(Vector3.Distance(transform.position, hit.point) >= hit_distance))
			{
				hit_distance = Vector3.Distance(transform.position, hit.point);
				hit_sin = sin;
			}
			if (Physics.Raycast(transform.position, transform.TransformDirection(0, -cos, -sin), out hit, radius) && !(Vector3.Distance(transform.position, hit.point) >= hit_distance))
			{
				hit_distance = Vector3.Distance(transform.position, hit.point);
				hit_sin = -sin;
			}
		}
		// When the sweep found a hit, the ray is cast again at that angle and the wheel is raised
		// so that its circle clears the hit point, with local offset y plus sqrt(r² − z²).
		if (hit_sin != 0f)
		{
			float cos = Mathf.Sqrt(1f - hit_sin * hit_sin);
			Physics.Raycast(transform.position, transform.TransformDirection(0, -cos, hit_sin), out hit, radius);
			Vector3 local_hit = transform.InverseTransformPoint(hit.point);
			localPosition = transform.localPosition;
			localPosition.y += local_hit.y + Mathf.Sqrt(radius * radius - local_hit.z * local_hit.z);
			transform.localPosition = localPosition;
		}
		// suspension_state is how far the wheel sits below suspension_start. It is clamped to
		// 0..suspension_distance, and the position is moved back when it falls outside.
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
			gameObject.GetComponent<Collider>().isTrigger = false;
		}
		// Load grows linearly toward the top stop. For example, spring 9810, distance 0.2 and
		// state 0.1 give (0.1/0.2)·9810/9.81 = 500, which becomes an upward force of 4905.
		weight = (suspension_distance - suspension_state) / suspension_distance * spring / 9.81f;
		// Keeps the load non-zero, because the grip values derived from it are divisors in the
		// slip formulas below.
		if (weight == 0f)
		{
			weight = 0.0001f;
		}
		prev_velocity = velocity;
		// Speed from the change in position over one fixed step, expressed in wheel axes, so x is
		// sideways and z is forward.
		velocity = transform.InverseTransformDirection(transform.position - prev_pos) * (1f / Time.fixedDeltaTime);
		prev_pos = transform.position;
		// Spin that matches the ground speed, as −v/(2πr)·60. For example, v.z = −6.28 and r = 0.5
		// give about 120.
		move_rpm = -velocity.z * 60f / (6.28f * radius);
		// The spring and damper only push while the wheel is more than 1e-5 from full droop.
		if (!(suspension_distance - suspension_state <= 1E-05f))
		{
			Up = transform.up;
			Vehicle_Control.car.GetComponent<Rigidbody>().AddForceAtPosition(Up * damper * weight * move_y, transform.position);
			Vehicle_Control.car.GetComponent<Rigidbody>().AddForceAtPosition(Up * weight * 9.81f, transform.position);
		}
		Vehicle_Control.weight_ratio = 1;
		// Lateral slip is sideways speed over the grip limit. With weight_ratio fixed at 1, weight
		// cancels, so lateral_grip 1 and velocity.x 4.905 give 0.5.
		traction = Mathf.Abs(lateral_grip * weight * 9.81f);
		lateral_slip = Mathf.Abs(velocity.x * weight * Vehicle_Control.weight_ratio / traction);
		if (!(lateral_slip <= 1f))
		{
			lateral_slip = 1f;
		}
		traction = Mathf.Abs(longitudional_grip * weight * 9.81f);
		// A first lengthwise slip estimate. When both are set, power overrides brake, and the
		// result is capped at 1.
		if (brake == 0f && power == 0f)
		{
			longitudional_slip = 0;
		}
		if (!(brake <= 0f))
		{
			longitudional_slip = Mathf.Abs(brake / traction);
		}
		if (power != 0f)
		{
			longitudional_slip = Mathf.Abs(power / traction);
		}
		if (!(longitudional_slip <= 1f))
		{
			longitudional_slip = 1f;
		}
		// slip_ratio stays 1 until the combined slip passes the unit circle. For example, slips of
		// 1 and 1 give √2, so every grip value below drops to about 71%.
		if (!(longitudional_slip * longitudional_slip + lateral_slip * lateral_slip <= 1f))
		{
			slip_ratio = Mathf.Sqrt(longitudional_slip * longitudional_slip + lateral_slip * lateral_slip);
		}
		else
		{
			slip_ratio = 1f;
		}
		Vector3 right = transform.right;
		traction = Mathf.Abs(lateral_grip * weight * 9.81f / slip_ratio);
		lateral_slip = Mathf.Abs(velocity.x * weight * Vehicle_Control.weight_ratio / traction);
		// Within grip, sideways speed is cancelled in proportion to load. The roll-angle share of
		// gravity is also pushed sideways, capped at the grip left over, traction·(1 −
		// lateral_slip).
		if (!(lateral_slip > 1f))
		{
			Vehicle_Control.car.GetComponent<Rigidbody>().AddForceAtPosition(-velocity.x * weight * right, transform.position, ForceMode.VelocityChange);
			float roll_force = Mathf.Sin(Vehicle_Control.car.eulerAngles.z * Mathf.Deg2Rad) * weight * 9.81f;
			if (!(roll_force <= traction * (1f - lateral_slip)))
			{
				roll_force = traction * (1f - lateral_slip);
			}
			Vehicle_Control.car.GetComponent<Rigidbody>().AddForceAtPosition(right * roll_force, transform.position);
		}
		else
		{
			// When sliding, the sideways correction is limited to traction and opposes the
			// direction of the slide.
			Vehicle_Control.car.GetComponent<Rigidbody>().AddForceAtPosition(-Mathf.Sign(velocity.x) * traction * right, transform.position, ForceMode.VelocityChange);
		}
		traction = Mathf.Abs(longitudional_grip * weight * 9.81f / slip_ratio);
		long_traction = traction;
		if (long_traction == 0f)
		{
			long_traction = 0.0001f;
		}
		// Flips the forward speed sign for car 4 in the brake and drive logic; move_rpm was
		// already taken from the unflipped value.
		if (Vehicle_Control.cur_car == 4)
		{
			velocity.z = -velocity.z;
		}
		// Counts how much lengthwise grip brake or drive uses this step; the rest pulls Rpm toward
		// move_rpm at the end.
		traction_used = 0;
		if (!(brake <= 0f))
		{
			// A loaded wheel spinning faster than road speed snaps to road speed. A nearly
			// unloaded wheel, with weight below 1, instead has its spin reduced toward zero by
			// brake/wheel_weight each step.
			if (!(Mathf.Abs(Rpm) <= Mathf.Abs(move_rpm)) && !(weight <= 10f))
			{
				Rpm = move_rpm;
			}
			if (!(weight >= 1f) && !(Rpm >= 0f))
			{
				Rpm += brake / wheel_weight;
			}
			if (!(weight >= 1f) && !(Rpm <= 0f))
			{
				Rpm -= brake / wheel_weight;
			}
			longitudional_slip = Mathf.Abs(brake / traction);
			// When the slope share of gravity plus a speed term stay below both the brake and the
			// grip, the wheel holds the car: forward speed is cancelled and slope gravity is
			// countered.
			if (!(Mathf.Abs(Mathf.Sin(Vehicle_Control.car.eulerAngles.x * Mathf.Deg2Rad) * weight * 9.81f) + Mathf.Abs(velocity.z * weight * 20f) >= brake) && !(Mathf.Abs(Mathf.Sin(Vehicle_Control.car.eulerAngles.x * Mathf.Deg2Rad) * weight * 9.81f) + Mathf.Abs(velocity.z * weight * 20f) >= traction))
			{
				Vehicle_Control.car.GetComponent<Rigidbody>().AddForceAtPosition(-velocity.z * weight * transform.forward, transform.position, ForceMode.VelocityChange);
				Vehicle_Control.car.GetComponent<Rigidbody>().AddForceAtPosition(-Mathf.Sin(Vehicle_Control.car.eulerAngles.x * Mathf.Deg2Rad) * weight * 9.81f * transform.forward, transform.position);
			}
			else if (!(longitudional_slip > 1f))
			{
				// Within grip, the full brake force is applied, with its sign taken from the
				// wheel's spin direction.
				Vehicle_Control.car.GetComponent<Rigidbody>().AddForceAtPosition(transform.forward * brake * Mathf.Sign(Rpm), transform.position);
				traction_used = brake;
			}
			else
			{
				// Past grip, only traction is applied, against the direction of travel. Above a
				// slip of 5 the excess brake winds Rpm down, or sets it to 0 when the step would
				// overshoot; otherwise the grip spins Rpm along.
				traction_used = traction;
				Vehicle_Control.car.GetComponent<Rigidbody>().AddForceAtPosition(transform.forward * traction * Mathf.Sign(-velocity.z), transform.position);
				if (!(longitudional_slip <= 5f))
				{
					if (!(Mathf.Abs((brake - traction) / radius / wheel_weight / 9.81f / 10f) >= Mathf.Abs(Rpm)))
					{
						Rpm -= (brake - traction) / radius / wheel_weight / 9.81f / 10f * Mathf.Sign(-velocity.z);
					}
					else
					{
						Rpm = 0f;
					}
				}
				else
				{
					Rpm += traction / radius / wheel_weight / 9.81f / 10f * Mathf.Sign(-velocity.z);
				}
			}
		}
		if (power != 0f)
		{
			// A loaded wheel already spinning past road speed in the drive direction is reset to
			// road speed before the drive force is applied.
			if (!(Rpm >= move_rpm) && !(weight <= 10f) && !(power >= 0f))
			{
				Rpm = move_rpm;
			}
			if (!(Rpm <= move_rpm) && !(weight <= 10f) && !(power <= 0f))
			{
				Rpm = move_rpm;
			}
			longitudional_slip = Mathf.Abs(power / traction);
			if (!(longitudional_slip > 1f))
			{
				Vehicle_Control.car.GetComponent<Rigidbody>().AddForceAtPosition(transform.forward * power, transform.position);
				traction_used = Mathf.Abs(power);
			}
			else
			{
				// With wheelspin, the force is capped at traction and the excess torque changes
				// Rpm. For example, power 3000, traction 2000, r 0.5 and wheel_weight 20 give
				// about 10.2 per step.
				Vehicle_Control.car.GetComponent<Rigidbody>().AddForceAtPosition(transform.forward * traction * Mathf.Sign(power), transform.position);
				traction_used = traction;
				Rpm -= (power - traction * Mathf.Sign(power)) / radius / wheel_weight / 9.81f;
			}
		}
		// Unused grip pulls Rpm toward move_rpm. If it would overshoot, Rpm snaps to move_rpm;
		// otherwise the opposite force goes into the car, so wheel and car trade momentum.
		if (!(Rpm <= move_rpm))
		{
			Rpm -= (traction - traction_used) / radius / wheel_weight / 9.81f;
			if (!(Rpm >= move_rpm))
			{
				Rpm = move_rpm;
			}
			else
			{
				Vehicle_Control.car.GetComponent<Rigidbody>().AddForceAtPosition(-transform.forward * (traction - traction_used), transform.position);
			}
		}
		else
		{
			Rpm += (traction - traction_used) / radius / wheel_weight / 9.81f;
			if (!(Rpm <= move_rpm))
			{
				Rpm = move_rpm;
			}
			else
			{
				Vehicle_Control.car.GetComponent<Rigidbody>().AddForceAtPosition(transform.forward * (traction - traction_used), transform.position);
			}
		}
		// Rolls the visual wheel by Rpm/60 turns per second; inside FixedUpdate, Time.deltaTime
		// returns the fixed step.
		rot.x -= Rpm / 60f * 360f * Time.deltaTime;
		transform.localEulerAngles = rot;
	}
}
