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

	// Hands the request left in google to the games service once, then clears it.
	public virtual void Update()
	{
		if (google == -1)
		{
			Social.ShowLeaderboardUI();
		}
		if (google == -2)
		{
			Social.ShowAchievementsUI();
		}
		if (google <= -10 && google >= -16)
		{
			Social.ReportProgress("achievement_" + (-10 - google), 100, success => { });
		}
		if (google > 0)
		{
			Social.ReportScore(time, "level_" + google, success => { });
		}
		google = 0;
	}

	public virtual void Main()
	{

	}
}
