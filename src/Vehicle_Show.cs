/*
 * Switches the display car's wheel scripts on and off together with the car, so their suspension
 * forces only run while it is active. On enable it also publishes its own transform in the static
 * CarTransform, which every Wheel_Show reads to find the rigidbody it pushes, and sets that body's
 * centre of mass. The extra rear pair is only switched when CarId is 5.
 */
using System;
using UnityEngine;

[Serializable]
public class Vehicle_Show : MonoBehaviour
{
	public Wheel_Show wheel_rl;

	public Wheel_Show wheel_rr;

	public Wheel_Show wheel_rl2;

	public Wheel_Show wheel_rr2;

	public Wheel_Show wheel_fl;

	public Wheel_Show wheel_fr;

	public int CarId;

	[NonSerialized]
	public static Transform CarTransform;

	public virtual void OnDisable()
	{
		wheel_fl.GetComponent<Wheel_Show>().enabled = false;
		wheel_fr.GetComponent<Wheel_Show>().enabled = false;
		wheel_rl.GetComponent<Wheel_Show>().enabled = false;
		wheel_rr.GetComponent<Wheel_Show>().enabled = false;
		if (CarId == 5)
		{
			wheel_rl2.GetComponent<Wheel_Show>().enabled = false;
			wheel_rr2.GetComponent<Wheel_Show>().enabled = false;
		}
	}

	public virtual void OnEnable()
	{
		// Must be set before any Wheel_Show steps, because the wheels push their forces into this
		// body; with several enabled cars the last one enabled wins.
		CarTransform = transform;
		wheel_fl.GetComponent<Wheel_Show>().enabled = true;
		wheel_fr.GetComponent<Wheel_Show>().enabled = true;
		wheel_rl.GetComponent<Wheel_Show>().enabled = true;
		wheel_rr.GetComponent<Wheel_Show>().enabled = true;
		if (CarId == 5)
		{
			wheel_rl2.GetComponent<Wheel_Show>().enabled = true;
			wheel_rr2.GetComponent<Wheel_Show>().enabled = true;
		}
		CarTransform.GetComponent<Rigidbody>().centerOfMass = new Vector3(0, 0.8f, 0);
		// CarId 4 replaces the default centre of mass just set above.
		if (CarId == 4)
		{
			CarTransform.GetComponent<Rigidbody>().centerOfMass = new Vector3(-0.1468506f, 0.55f, 0);
		}
	}

	public virtual void FixedUpdate()
	{
	}
}
