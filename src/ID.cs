/*
 * Declares a serializable Unity component whose constructor, Start, Update and Main all have empty
 * bodies.
 */
using System;
using UnityEngine;

[Serializable]
public class ID : MonoBehaviour
{
	public ID()
	{

	}

	public virtual void Start()
	{

	}

	public virtual void Update()
	{

	}

	public virtual void Main()
	{

	}
}
