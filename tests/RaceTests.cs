/*
 * Plays whole races through GameSession's child process: the first-run tutorial, the exhibition
 * race running behind the splash, and a Danville race with its place, fists and coin payout.
 * _toRace is the shared command path from the splash to the start of Danville's race. The
 * returning-player tests also mark the race hint as seen, so no card interrupts the race. Results
 * are read both from the show chunks and from the keys the save file holds afterwards.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class RaceTests
{
	/// <summary>Splash, world 1 (312,409), the race track (775,556), GO (320,63).</summary>
	private static readonly string[] _toRace = { "frames 300", "tap 512 150", "frames 300", "tap 312 409", "frames 60", "tap 775 556", "tap 320 63" };

	[Fact]
	public void firstRunTutorialCardsThenFinishGoesToWorldSelect()
	{
		// A fresh save with no setSaved calls, so tapping the splash starts the tutorial race.
		GameSession session = new GameSession();
		// each card waits 2 s; then: tap, swipe down, jump (Space), item button (88,87), tap
		string[] shows = GameSession.shows(session.run("frames 300", "tap 512 150", "frames 130", "show", "frames 470", "show",
			"tap 512 178", "frames 150", "show", "drag 512 500 512 300", "frames 150", "show", "key Space", "frames 150", "show",
			"tap 88 87", "frames 150", "show", "tap 512 178", "frames 900", "show"));
		// About 130 frames after the tap, the countdown is still on screen.
		Assert.Contains("sprite UICountdown3", shows[1]);
		Assert.Contains("Let's begin the tutorial.", shows[2]);
		Assert.Contains("Swipe up to steer left", shows[3]);
		Assert.Contains("sprite Popup at 924,100", shows[4]);
		Assert.Contains("When you have an item", shows[5]);
		Assert.Contains("GREAT JOB!", shows[6]);
		Assert.Contains("sprite SelectWorld", shows[7]);
		// Finishing the tutorial stores its flag as false.
		Assert.Equal("false", session.saved("bool_tut_gameplay"));
		// This is the same session and therefore the same save folder, so this run loads what the
		// tutorial run saved and goes from the splash straight to world select.
		shows = GameSession.shows(session.run("frames 300", "show", "tap 512 150", "frames 300", "show"));
		Assert.Contains("Tap to Play", shows[1]);
		Assert.Contains("sprite SelectWorld", shows[2]);
	}

	[Fact]
	public void exhibitionBehindSplashFinishesIntoWorldSelect()
	{
		// The splash is never tapped, so the race behind it runs on its own for 1,500 frames.
		GameSession session = GameSession.returningPlayer();
		// no tap: the AI cars cross the finish and the game moves on
		string[] shows = GameSession.shows(session.run("frames 300", "show", "frames 1200", "show"));
		Assert.Contains("text \"Tap to Play\"", shows[1]);
		Assert.Contains("sprite SelectWorld", shows[2]);
	}

	[Fact]
	public void raceShowsPlaceAndEndScreenPaysFistsAndCoins()
	{
		// The race hint is also marked seen, so nothing pauses the race.
		GameSession session = GameSession.returningPlayer("bool_tut_edit_racer", "bool_tut_edit_racer_race", "bool_tut_race");
		// The first show comes 600 frames into the race, mid-race, and the second 900 frames
		// later, on the end screen.
		string[] shows = GameSession.shows(session.run(_toRace.Concat(new[] { "frames 600", "show", "frames 900", "show" }).ToArray()));
		Assert.Matches("text \"[123](st|nd|rd)\" at 300,713", shows[1]);
		// The place digit comes from the ordinal sprite. For example, a 2nd sprite gives place 2,
		// which expects TrophySilverPlace, 2 fists saved, and at least 2,000 coins.
		int place = int.Parse(Regex.Match(shows[2], "sprite ([123])\\w\\w at 749,478").Groups[1].Value);
		Assert.Contains("sprite Trophy" + new[] { "Gold", "Silver", "Bronze" }[place - 1] + "Place", shows[2]);
		Assert.Equal((4 - place).ToString(), session.saved("int_fists_id_race_1_1"));
		int coins = int.Parse(session.saved("int_total_coins"));
		// Only a floor is checked, because the saved total can exceed the place reward.
		Assert.True(coins >= (4 - place) * 1000, coins.ToString());
		// The end screen prints the total with group separators, for example 2000 as "2,000".
		Assert.Contains("text \"" + coins.ToString("N0") + "\" at 847,298", shows[2]);
	}

	[Fact]
	public void raceResultsKeptAndWorld2UnlocksWithoutRestart()
	{
		GameSession session = GameSession.returningPlayer("bool_tut_edit_racer", "bool_tut_edit_racer_race", "bool_tut_race");
		// after the end screen: X (882,214), confirm (403,340), back to world select (84,202)
		string[] shows = GameSession.shows(session.run(_toRace.Concat(new[] { "frames 1500", "tap 882 214", "tap 403 340", "frames 300", "show", "tap 84 202", "frames 200", "show" }).ToArray()));
		Assert.Matches("sprite Trophy(Gold|Silver|Bronze) at 743,528", shows[1]);
		Assert.Contains("sprite UIGFIcon at 562,409", shows[2]);
		// World 2 is unlocked within this same run, with no restart in between.
		Assert.Equal("false", session.saved("bool_locked_id_world_2"));
		Assert.NotEqual("-1", session.saved("int_fists_id_race_1_1"));
		// The world's stored fists equal those of its single race.
		Assert.Equal(session.saved("int_fists_id_race_1_1"), session.saved("int_race_fist_id_world_1"));
		Assert.NotEqual("0", session.saved("int_total_coins"));
	}
}
