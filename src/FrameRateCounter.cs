/*
 * Averages frame rate over each updateInterval and writes it, with two decimals, into the GUIText
 * on the same object. It disables itself at Start when no GUIText exists.
 */
using Boo.Lang.Runtime;
using System;
using UnityEngine;

[Serializable]
public class FrameRateCounter : MonoBehaviour
{
	public float updateInterval;

	private float accum;

	private int frames;

	private float timeleft;

	public FrameRateCounter()
	{
		updateInterval = 0.5f;
	}

	public virtual void Start()
	{
		if (!GetComponent<GUIText>())
		{
			print("FramesPerSecond needs a GUIText component!");
			enabled = false;
		}
		else
		{
			timeleft = updateInterval;
		}
	}

	public virtual void Update()
	{
		timeleft -= Time.deltaTime;
		// Sums per-frame rates, so the result is their mean. For example, frames of 0.01 s and
		// 0.03 s show (100 + 33.3)/2 = 66.7.
		accum += Time.timeScale / Time.deltaTime;
		frames++;
		if (!(timeleft > 0f))
		{
			GetComponent<GUIText>().text = RuntimeServices.op_Addition(string.Empty, (accum / frames).ToString("f2"));
			timeleft = updateInterval;
			accum = 0f;
			frames = 0;
		}
	}
}
