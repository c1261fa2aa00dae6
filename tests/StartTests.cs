/*
 * Boots a fresh save, checks its splash shows Tap to Play, then that a tap hides it, starts the
 * tutorial and saves its seen flag.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void newSaveShowsSplashOverTutorialAndTapStartsIt()
	{
		GameSession session = new GameSession();
		string output = session.run("frames 300", "show", "tap 512 150", "frames 600", "show");
		int splash = output.IndexOf("text \"Tap to Play\" at 512,150");
		Assert.True(splash > 0, output);
		string afterTap = output.Substring(splash);
		Assert.DoesNotContain("Tap to Play", afterTap.Substring(afterTap.IndexOf("camera UICamera")));
		Assert.Contains("Let's begin the tutorial.", afterTap);
		Assert.Equal("true", session.saved("bool_tut_gameplay"));
	}
}
