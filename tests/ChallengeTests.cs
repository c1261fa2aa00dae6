/*
 * Drives the game through GameSession with scripted commands and checks the challenge modes'
 * counts, trophy sprites and saved fist counts. Each test starts from returningPlayer with two
 * tutorial keys and builds a command list: frames to run, taps, drags, arrow-key holds and "show"
 * dumps. The tests read run's output as text. Splitting it on "camera UICamera" lets a test look
 * at one shown screen at a time. Values written by the game are read back with saved.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

public class ChallengeTests
{
	/// <summary>Splash, then world 1's button: the edit-racer screen of world 1.</summary>
	static readonly string[] _openWorld1 = { "frames 300", "tap 512 150", "frames 300", "tap 312 409", "frames 200" };

	/// <summary>
	/// Each row gives a track's tap point, the challenge id, whether to steer, the expected count,
	/// trophy and fists. Coin: 7 coins meets the bronze goal of 7, giving 1 fist. Missile, where
	/// fewer hits is better: 1 hit beats the silver goal of 2 but not gold's 0, giving 2.
	/// </summary>
	[Theory]
	[InlineData("775 418", "id_challenge_1_1", true, "7", "TrophyBronze", "1")]	// coin: goals 7/8/9 of 10 coins
	[InlineData("775 280", "id_challenge_1_3", true, "7", "TrophyBronze", "1")]	// boost: goals 7/8/9 of 10 pads
	[InlineData("775 143", "id_challenge_1_5", false, "1", "TrophySilver", "2")]	// missile: goals 4/2/0 hits
	public void challengeCountShowsOnHudAndEndScreenWithItsFists(string pTrack, string pId, bool pSteer, string pCount, string pTrophy, string pFists)
	{
		GameSession session = GameSession.returningPlayer("bool_tut_edit_racer", "bool_tut_edit_racer_race");
		// The tap at 512 178 comes at the point where modeCardShowsOnTheFirstRaceOfTheModeOnly
		// finds the mode card.
		List<string> commands = new List<string>(_openWorld1) { "tap " + pTrack, "tap 320 63", "frames 400", "tap 512 178" };
		// Lane changes (Left raises the lane) that pass 7 of the 10 coins or pads; straight on passes 4.
		if (pSteer) commands.AddRange(new[] { "frames 270", "hold LeftArrow", "release LeftArrow", "frames 33", "hold RightArrow", "release RightArrow", "frames 58", "hold RightArrow", "release RightArrow", "frames 33", "hold LeftArrow", "release LeftArrow", "frames 48", "hold LeftArrow", "release LeftArrow", "frames 23", "hold RightArrow", "release RightArrow", "frames 93" });
		else commands.Add("frames 610");
		// The first show is taken during the race and the second 300 frames later, at the end
		// screen.
		commands.AddRange(new[] { "show", "frames 300", "show" });
		string[] shows = session.run(commands.ToArray()).Split("camera UICamera");
		Assert.Contains("text \"" + pCount + "\" at 300,713", shows[1]);
		// On the end screen only the count's y is pinned, to 460–499.
		Assert.Matches("text \"" + pCount + "\" at \\d+,4[6-9]\\d", shows[2]);
		Assert.Contains("sprite " + pTrophy + " at", shows[2]);
		Assert.Equal(pFists, session.saved("int_fists_" + pId));
	}

	[Fact]
	public void grandPrixAddsEachRacesPointsAndEndsWithTheTrophyForTheTotal()
	{
		GameSession session = GameSession.returningPlayer("bool_tut_edit_racer", "bool_tut_edit_racer_race");
		session.setSaved("bool_locked_id_cup_race", "false");
		session.setSaved("bool_tut_edit_racer_cup", "false");
		// Four swipes bring the cup to the world carousel; the first race shows the race card.
		List<string> commands = new List<string> { "frames 300", "tap 512 150", "frames 300", "drag 800 300 300 300", "drag 800 300 300 300", "drag 800 300 300 300", "drag 800 300 300 300", "tap 812 409", "frames 200", "tap 270 63", "frames 400", "tap 512 178", "frames 1200", "show" };
		for (int i = 0; i < 5; i++) commands.AddRange(new[] { "tap 767 214", "frames 1200", "show" });
		commands.AddRange(new[] { "tap 767 214", "frames 300", "show" });
		string output = session.run(commands.ToArray());
		// The pattern's \\n matches a literal backslash and n in the dumped text. Group 1 is the
		// race's points and group 2 the running total.
		MatchCollection races = Regex.Matches(output, @"you earned\\n(\d) points\\n(\d+) /");
		Assert.Equal(6, races.Count);
		int total = 0;
		foreach (Match race in races)
		{
			total += int.Parse(race.Groups[1].Value);
			// Races giving 3, 2 and 1 points must show totals of 3, 5 and 6.
			Assert.Equal(total, int.Parse(race.Groups[2].Value));
		}
		string final = output.Substring(output.LastIndexOf("camera UICamera"));
		int fists = total >= 16 ? 3 : total >= 10 ? 2 : 1;	// goals 4/10/16; three cars give at least 6 points
		Assert.Contains("text \"" + total + "\" at", final);
		// For example, a total of 12 gives 2 fists and TrophySilver.
		Assert.Contains("sprite " + new[] { "TrophyBronze", "TrophySilver", "TrophyGold" }[fists - 1] + " at", final);
		Assert.Equal(fists.ToString(), session.saved("int_fists_id_cup_race"));
	}

	[Fact]
	public void modeCardShowsOnTheFirstRaceOfTheModeOnly()
	{
		GameSession session = GameSession.returningPlayer("bool_tut_edit_racer", "bool_tut_edit_racer_race");
		// The same command list is run twice in one session. The first run shows the card and
		// saves bool_tut_coin. The second run shows the HUD count at once.
		string[] commands = new List<string>(_openWorld1) { "tap 775 418", "tap 320 63", "frames 400", "show" }.ToArray();
		Assert.Contains("COIN CHALLENGE!", session.run(commands));
		Assert.Equal("false", session.saved("bool_tut_coin"));
		string again = session.run(commands);
		Assert.Contains("at 300,713", again);
		Assert.DoesNotContain("COIN CHALLENGE!", again);
	}
}
