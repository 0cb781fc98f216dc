// Stand-in for the games service behind the Unity engine's social API (leaderboards, achievements,
// scores). It is a sign-in service and is not rebuilt: each call prints what it was asked and
// reports success to its callback.
using System;

namespace UnityEngine
{
	public static class Social
	{
		public static void ShowLeaderboardUI() => Console.WriteLine("games service: show leaderboards");
		public static void ShowAchievementsUI() => Console.WriteLine("games service: show achievements");

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Console.WriteLine($"games service: report progress {progress} of achievement {achievementID}");
			callback(true);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Console.WriteLine($"games service: report score {score} to leaderboard {board}");
			callback(true);
		}
	}
}
