/*
 * At start, raises the centre of mass, moves the car to a fixed spawn point and parents the main
 * camera to it, pitched 15 degrees and turned 180 degrees.
 */
using System;
using UnityEngine;

[Serializable]
public class Test : MonoBehaviour
{
	public virtual void Start()
	{
		transform.GetComponent<Rigidbody>().centerOfMass = new Vector3(0, 1f, 0);
		transform.position = new Vector3(-1285, 40, 1475);
		Camera.main.transform.parent = transform;
		Camera.main.transform.localEulerAngles = new Vector3(15, 180, 0);
	}

	public virtual void Update()
	{
	}
}
