/*
 * Spins the object about the y axis by adding rotation to a shared angle every frame, after Start
 * resets that angle to zero.
 */
using System;
using UnityEngine;

[Serializable]
public class RotateTurntable : MonoBehaviour
{
	[NonSerialized]
	public static float cur_rotation;
	public float rotation;

	public RotateTurntable()
	{
	}

	static RotateTurntable()
	{
	}

	public virtual void Start() => cur_rotation = 0;

	public virtual void Update()
	{
		// Added per frame and not scaled by Time.deltaTime: with rotation 2, y reads 6 after three
		// frames.
		cur_rotation += rotation;
		Vector3 angles = transform.eulerAngles;
		angles.y = cur_rotation;
		transform.eulerAngles = angles;
	}

	public virtual void Main()
	{
	}
}
