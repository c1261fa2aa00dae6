using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The mends of issue 16 (screens, app start and data), each where a job or the game's own class shows it.</summary>
[Collection("game")]
public class ScreenMendTests
{
	public ScreenMendTests() { RulesTests.boot(); }

	[Fact]
	public void escapeBeforeADelayedTutorialCardAppearsLeavesTheCardToShow()
	{
		GameSession session = new GameSession();
		// a new save's splash tap starts the tutorial race; its welcome card waits 2 s after GO (about 300 frames)
		string output = session.run("frames 300", "tap 512 150", "frames 330", "key Escape", "frames 200", "show");
		Assert.Contains("Let's begin the tutorial.\" at 512,504", GameSession.shows(output)[1]);
	}

	[Fact]
	public void analyticsEventsAndLaterRunsCarryOnePlayerId()
	{
		GameSession session = GameSession.returningPlayer();
		// world select > options (72,563): muting sound and music each log an action; then a second run
		string output = session.run("frames 300", "tap 512 150", "frames 600", "tap 72 563", "frames 60", "tap 343 359", "tap 493 359") + session.run("frames 1");
		string[] ids = Regex.Matches(output, "SetDIIDA (\\S+)|player_id=([^,}]+)").Select(m => m.Groups[1].Value + m.Groups[2].Value).ToArray();
		Assert.Equal(4, ids.Length);
		Assert.Single(ids.Distinct());
	}

	[Fact]
	public void leftAndRightTiltEachDriveTheirOwnInput()
	{
		typeof(Main).GetMethod("_registerInputs", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(RulesTests.make<Main>(), null);
		WMInput input = RalnoTec.instance.input;
		foreach (string tilt in new[] { ConstantsApp.ACCEL_LEFT, ConstantsApp.ACCEL_RIGHT })
		{
			input.setVirtual(tilt, true);
			input.update(1 / 60f);
			Assert.Equal(tilt == ConstantsApp.ACCEL_LEFT, input.getInput("input_left"));
			Assert.Equal(tilt == ConstantsApp.ACCEL_RIGHT, input.getInput("input_right"));
			input.setVirtual(tilt, false);
			input.update(1 / 60f);
		}
	}

	[Theory]
	[InlineData("frames 770", "key Escape")]	// Escape (quit) as the trophy shows
	[InlineData("frames 830", "tap 756 249")]	// Retry as the tray bounces in
	public void leavingTheEndScreenBeforeItsCoinCountKeepsTheReward(string pWait, string pLeave)
	{
		GameSession session = GameSession.returningPlayer("bool_tut_edit_racer", "bool_tut_edit_racer_race");
		session.setSaved("int_total_coins", "0");
		// world 1, missile challenge 1 (775,143), GO, its card: two fists, 2,000 coins; leave, then Yes (403,340)
		session.run("frames 300", "tap 512 150", "frames 300", "tap 312 409", "frames 200", "tap 775 143", "tap 320 63", "frames 400", "tap 512 178",
			pWait, pLeave, "tap 403 340", "frames 60");
		Assert.Equal("2000", session.saved("int_total_coins"));
	}

	[Fact]
	public void commaDecimalDeviceReadsAndWritesTheTracksDotNumbers()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
			xml.LoadXml(UnityEngine.Resources.Load<UnityEngine.TextAsset>("Data/Levels/danville/coin_1").text);
			TrackData track = new TrackData();
			track.parseSaveXML(xml);
			Assert.Equal(0.3f, track.tiles[2].elements[0].per);
			Assert.Contains("p=\"0.3\"", track.getSaveXMLString());
		}
		finally { CultureInfo.CurrentCulture = culture; }
	}
}
