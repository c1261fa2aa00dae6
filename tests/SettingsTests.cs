using Xunit;

public class SettingsTests
{
	[Fact]
	public void optionsButtonsMuteAndUnmuteAndSave()
	{
		GameSession session = GameSession.returningPlayer();
		// splash > world select > options (72,563): mute sound and music, then unmute sound
		string output = session.run("frames 300", "tap 512 150", "frames 600", "tap 72 563", "frames 60", "tap 343 359", "tap 493 359", "show", "tap 343 359", "show");
		string[] shows = output.Split("camera Main Camera");
		Assert.Contains("sprite SoundOff at 343,359", shows[1]);
		Assert.Contains("sprite MusicOff at 493,359", shows[1]);
		Assert.Contains("sprite SoundOn at 343,359", shows[2]);
		Assert.Equal("false", session.saved("bool_sound_off"));
		Assert.Equal("true", session.saved("bool_music_off"));
	}

	[Fact]
	public void aboutLinksStayBehindGateAndTapOrEscapeCloses()
	{
		GameSession session = GameSession.returningPlayer();
		// About (72,433), its privacy link (202,217), a tap beside the links; About again, Escape
		string output = session.run("frames 300", "tap 512 150", "frames 600", "tap 72 433", "frames 60", "tap 202 217", "show", "tap 512 620", "show", "tap 72 433", "frames 60", "show", "key Escape", "show");
		string[] shows = output.Split("camera Main Camera");
		Assert.Contains("Cytera, Version", shows[1]);
		Assert.DoesNotContain("Cytera, Version", shows[2]);
		Assert.Contains("Cytera, Version", shows[3]);
		Assert.DoesNotContain("Cytera, Version", shows[4]);
		Assert.DoesNotContain("OpenURL", output);
	}

	[Fact]
	public void systemPauseOpensRaceMenuAndFocusLossSaves()
	{
		GameSession session = new GameSession();
		// a new save's splash tap starts the tutorial race
		string output = session.run("frames 300", "tap 512 150", "frames 600", "pause on", "show");
		Assert.Contains("sprite Paused at 512,384", output);
		string played = session.saved("int_time_played");
		Assert.True(int.Parse(played) > 0);
		session.setSaved("bool_tut_gameplay", "false");
		// mute sound in options, lose focus, then the system ends the app without a quit
		session.runAndKill("camera UICamera", "frames 300", "tap 512 150", "frames 600", "tap 72 563", "frames 60", "tap 343 359", "focus off", "show");
		Assert.Equal("true", session.saved("bool_sound_off"));
		Assert.Equal(played, session.saved("int_time_played"));
	}

	[Fact]
	public void nextRunLoadsSavedOptionsAndChoice()
	{
		GameSession session = GameSession.returningPlayer();
		session.setSaved("bool_tut_edit_racer", "false");
		session.setSaved("bool_tut_edit_racer_race", "false");
		// mute music and close options (662,359); world 1 > character > Sumo > back
		session.run("frames 300", "tap 512 150", "frames 600", "tap 72 563", "frames 60", "tap 493 359", "tap 662 359", "tap 312 409", "frames 300", "tap 75 688", "frames 300", "tap 939 556", "tap 84 252");
		string output = session.run("frames 300", "tap 512 150", "frames 600", "tap 72 563", "frames 60", "show", "tap 662 359", "tap 312 409", "frames 300", "show");
		Assert.Contains("sprite MusicOff at 493,359", output);
		Assert.Contains("sprite Sumo at 75,688", output);
	}
}
