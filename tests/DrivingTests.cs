using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class DrivingTests
{
	/// <summary>Splash, world 1 (312,409), then a track of its set-up, GO (320,63) and the track's card (512,178).</summary>
	static string[] _shows(string pTrack, params string[] pCommands)
	{
		GameSession session = GameSession.returningPlayer("bool_tut_edit_racer", "bool_tut_edit_racer_race");
		string[] start = { "frames 300", "tap 512 150", "frames 200", "tap 312 409", "frames 100", "tap " + pTrack, "frames 60", "tap 320 63", "frames 200", "tap 512 178" };
		return GameSession.shows(session.run(start.Concat(pCommands).ToArray()));
	}

	[Fact]
	public void keysDragAndJumpButtonPickWhichBoostPadsTheCarMeets()
	{
		// Boost challenge 1 (no rivals): Space hops the middle pad, RightArrow in the air lands on a right one,
		// a drag leftwards crosses two lanes onto a left one, the jump button hops the next left one.
		string[] shows = _shows("775 280", "frames 342", "hold Space", "release Space", "frames 6", "hold RightArrow", "release RightArrow",
			"frames 20", "show", "frames 12", "show", "drag 600 400 400 400", "show", "tap 936 87", "frames 10", "show");
		Assert.Equal(new[] { "1", "2", "3", "3" }, shows.Skip(1).Select(s => Regex.Match(s, "text \"(\\d+)\" at 300,713").Groups[1].Value));
	}

	[Fact]
	public void pickupBoxesShowTheirItemThatZOrTheItemButtonUses()
	{
		// Missile challenge 1 (no rivals): a banana box in the left lane, a boot box in the right lane.
		string[] shows = _shows("775 143", "frames 230", "key LeftArrow", "frames 40", "show", "key Z", "show",
			"drag 400 400 600 400", "frames 30", "show", "tap 88 87", "show");
		Assert.Contains("text \"Banana\"", shows[1]);
		Assert.DoesNotContain("text \"Banana\"", shows[2]);
		Assert.Contains("text \"The Boot\"", shows[3]);
		Assert.DoesNotContain("text \"The Boot\"", shows[4]);
	}

	[Fact]
	public void pauseMenuRetriesTheSameRaceAndQuitsToSetUp()
	{
		// Boost challenge 1: Escape, Retry (437,303) and its tick (403,340); the pause button (949,693), quit (324,303) and its tick.
		string[] shows = _shows("775 280", "frames 290", "key Escape", "show", "tap 437 303", "tap 403 340", "frames 100", "show",
			"tap 949 693", "tap 324 303", "tap 403 340", "frames 100", "show");
		Assert.Contains("sprite Paused", shows[1]);
		Assert.Contains("text \"1\" at 300,713", shows[1]);
		Assert.DoesNotContain("sprite Paused", shows[2]);
		Assert.Contains("text \"0\" at 300,713", shows[2]);
		Assert.Contains("sprite Boost1 at 93,698", shows[2]);
		Assert.Contains("sprite GO at", shows[3]);
	}

	[Fact]
	public void cameraKeysNudgeOncePerFrameAndQuotePinsTheCameraAlsoAfterRetry()
	{
		// Boost challenge 1, under way: Keypad7 held 10 frames adds 1 to cameraVector.x; Quote pins the camera at cameraVector
		// and Quote again lets it follow; Retry (Escape, 437,303, tick 403,340) resets the values.
		string[] shows = _shows("775 280", "frames 200", "hold Keypad7", "frames 9", "release Keypad7", "key Quote", "show",
			"frames 30", "show", "key Quote", "show", "key Escape", "tap 437 303", "tap 403 340", "frames 200", "key Quote", "show", "frames 30", "show");
		// each show's camera line ends the chunk before its UI camera's
		string[] at = shows.Take(5).Select(s => Regex.Match(s, "\\(perspective\\) at (\\S+)").Groups[1].Value).ToArray();
		Assert.Equal(new[] { "-5.00,2.80,1.00", "-5.00,2.80,1.00", "-6.00,2.80,1.00", "-6.00,2.80,1.00" }, new[] { at[0], at[1], at[3], at[4] });
		Assert.NotEqual(at[1], at[2]);
	}

	[Fact]
	public void pauseMenuQuitInTheTutorialSkipsItToWorldSelect()
	{
		GameSession session = new GameSession();
		// a new save's tutorial race: the pause button (949,693), quit (324,303) and the tick (403,340)
		string[] shows = GameSession.shows(session.run("frames 300", "tap 512 150", "frames 600", "tap 949 693", "tap 324 303", "show", "tap 403 340", "frames 600", "show"));
		Assert.Contains("sprite SkipTutorial", shows[1]);
		Assert.Contains("sprite SelectWorld", shows[2]);
		Assert.Equal("false", session.saved("bool_tut_gameplay"));
	}
}
