/*
 * Checks that the menu buttons and a finished race reach the games service, whose calls print
 * lines to the captured console, and that Global.google stays 0 meanwhile.
 */
using Xunit;
using static Play;

public class GamesServiceTests
{
	[Theory]
	[InlineData("leaderboards", "games service: show leaderboards")]
	[InlineData("achievements", "games service: show achievements")]
	public void MenuButtonsReachTheGamesServiceOnce(string button, string call)
	{
		Start("menu");
		Run(button, "frames 3");
		Assert.Equal(1, Printed(call));
		Assert.Equal(0, Global.google);
	}

	[Fact]
	public void AFinishedRacePostsItsTimeThenTheFirstRaceAchievement()
	{
		Game();
		Run("toggle_rear_diff", "toggle_front_diff", "race1", "key UpArrow 600");
		string score = $"games service: report score {Global.time} to leaderboard level_1";
		Assert.Equal(1, Printed(score));
		// The posted score is the race time in milliseconds.
		Assert.Equal((int)(Global.level_time * 1000), Global.time);
		Assert.Equal(0, Global.google);
		Run("click Continue", "frames 3");
		Assert.Equal(1, Printed("games service: report progress 100 of achievement achievement_0"));
		// The score is printed before the first-race achievement, which comes only after Continue.
		Assert.True(Output.ToString().IndexOf(score) < Output.ToString().IndexOf("achievement_0"));
	}
}
