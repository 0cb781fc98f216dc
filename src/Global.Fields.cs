using System;
using UnityEngine;

// The state the scenes share through Global, typed from its use in the scripts.
public partial class Global
{
	[NonSerialized]
	public static int prev_race;
	// The request left for the games service: -1 leaderboards, -2 achievements, -10 to -16 unlock
	// achievement 0 to 6, a level number to post that level's time; 0 none.
	[NonSerialized]
	public static int google;
	[NonSerialized]
	public static bool race_complete;
	// Seconds into the current race.
	[NonSerialized]
	public static float level_time;
	// Milliseconds of the last completed race.
	[NonSerialized]
	public static int time;
	[NonSerialized]
	public static int cur_level;
	[NonSerialized]
	public static int tutorial;
	[NonSerialized]
	public static bool show_tutorial;
	[NonSerialized]
	public static int speed;
	[NonSerialized]
	public static int rpm;
	[NonSerialized]
	public static int gear;
}
