using System;
using UnityEngine;

[Serializable]
public partial class Global : MonoBehaviour
{
	public Global()
	{

	}

	static Global()
	{
		prev_race = -1;
	}

	public virtual void Start()
	{
		google = 0;
	}

	public virtual void Update()
	{

	}

	public virtual void Main()
	{

	}
}
