/*
 * Drives the built game through GameSession, as a user would, with frame counts, taps and drags,
 * then checks the printed UI camera chunks and the save file. Each test starts from
 * returningPlayer, so the tutorial race is already done and the named hint keys are already marked
 * seen. shows[0] is everything printed before the first show, so assertions begin at index 1.
 */
using Xunit;

public class MenuTests
{
	[Fact]
	public void returningPlayerTapsSplashIntoWorldSelect()
	{
		// No hint keys are passed, so only the tutorial flag is changed in the save.
		GameSession session = GameSession.returningPlayer();
		// The tap at 512,150 lands on the Tap to Play text that the first show places there.
		string[] shows = GameSession.shows(session.run("frames 300", "show", "tap 512 150", "frames 300", "show"));
		Assert.Contains("text \"Tap to Play\" at 512,150", shows[1]);
		Assert.Contains("Loading Scene: \"garage\"", shows[1]);
		Assert.Contains("sprite SelectWorld", shows[2]);
		Assert.Contains("sprite UIDansvilleIcon at 312,409", shows[2]);
		// Passing the splash must leave the tutorial flag as returningPlayer set it.
		Assert.Equal("false", session.saved("bool_tut_gameplay"));
	}

	[Fact]
	public void dragSpinsWorldsAndTapsOpenRaceSetUp()
	{
		// The cup hint key is marked seen as well, so tapping the cup tray opens its set-up
		// directly.
		GameSession session = GameSession.returningPlayer("bool_tut_edit_racer", "bool_tut_edit_racer_race", "bool_tut_edit_racer_cup");
		// drag right: the cup tray comes round to the front; tap it, go back (84,202), tap Danville
		string[] shows = GameSession.shows(session.run("frames 300", "tap 512 150", "frames 300", "drag 400 300 800 300", "show",
			"tap 312 409", "frames 60", "show", "tap 84 202", "frames 60", "tap 312 409", "frames 60", "show"));
		// After the rightward drag the cup icon sits at 312,409, where Danville was, so the later
		// tap at 312,409 opens the cup.
		Assert.Contains("sprite UICupIcon at 312,409", shows[1]);
		Assert.Contains("sprite UIDansvilleIcon at 562,409", shows[1]);
		Assert.Contains("text \"Grand Prix\"", shows[2]);
		Assert.DoesNotContain("sprite Coin1", shows[2]);
		Assert.Contains("sprite PhineasAndFerb", shows[3]);
		Assert.Contains("sprite Elimination at 913,556", shows[3]);
		Assert.Contains("sprite Missile2 at 913,143", shows[3]);
	}

	[Fact]
	public void setUpRaceSelectsTrackShowsLockAndGoStartsIt()
	{
		// Coin Challenge is at 775,418 and the locked track is at 913,418 on Danville's set-up.
		GameSession session = GameSession.returningPlayer("bool_tut_edit_racer", "bool_tut_edit_racer_race");
		// Danville, then Coin Challenge (775,418), the locked Xtreem one (913,418), a tap to close, GO
		string output = session.run("frames 300", "tap 512 150", "frames 300", "tap 312 409", "frames 120",
			"tap 775 418", "show", "tap 913 418", "show", "tap 512 384", "tap 320 70", "frames 300", "show");
		string[] shows = GameSession.shows(output);
		Assert.Contains("text \"Coin Challenge\"", shows[1]);
		Assert.Contains("Unlock by earning Bronze or better on Danville's Coin Challenge.", shows[2]);
		// Each chunk holds everything printed since the previous UI camera line, so this load line
		// falls in the second chunk.
		Assert.Contains("Loading Scene: \"danville_challenge\"", shows[2]);
		Assert.Contains("sprite HUDBack", shows[3]);
		Assert.Contains("sprite PauseWhiteBorder", shows[3]);
	}
}
