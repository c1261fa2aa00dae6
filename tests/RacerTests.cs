using System.Linq;
using Xunit;

public class RacerTests
{
	/// <summary>The save given these coins, run from the splash to Danville's race set-up: what each show printed.</summary>
	private static string[] _runFromRaceSetUp(GameSession pSession, string pCoins, params string[] pCommands)
	{
		pSession.setSaved("int_total_coins", pCoins);
		return GameSession.shows(pSession.run(new[] { "frames 300", "tap 512 150", "frames 300", "tap 312 409", "frames 300" }.Concat(pCommands).ToArray()));
	}

	[Fact]
	public void choosingRacerKartAndPerksKeepsTheChoice()
	{
		GameSession session = GameSession.returningPlayer("bool_tut_edit_racer", "bool_tut_edit_racer_race");
		// racer (75,688): page right and back, locked Lord Hater, Sumo; kart (200,688): Golf Cart;
		// perks (325,688): Boost +1 twice (the second is refused), Jump +1; back is at 84,252
		string[] shows = _runFromRaceSetUp(session, "0", "tap 75 688", "frames 90", "tap 954 78", "show", "tap 854 78",
			"tap 824 326", "show", "tap 300 300", "tap 939 556", "tap 84 252", "frames 60",
			"tap 200 688", "frames 90", "tap 824 556", "tap 84 252", "frames 60",
			"tap 325 688", "frames 90", "tap 824 556", "tap 824 556", "tap 709 440", "show", "tap 84 252", "frames 60", "show");
		Assert.Contains("sprite Steve at 709,556", shows[1]);
		Assert.Contains("text \"Unlock by earning Bronze on all Eliminations.\"", shows[2]);
		Assert.Contains("text \"Speed 2\\nAcceleration 5\\nJump 3 +1\\nBoost 2 +1\"", shows[3]);
		Assert.Contains("sprite Sumo at 75,688", shows[4]);
		Assert.Contains("sprite GolfCart at 200,688", shows[4]);
		Assert.Equal("id_character_sumo", session.saved("character"));
		Assert.Equal("id_car_golf_cart", session.saved("car"));
		Assert.Equal("id_perk_2", session.saved("perk1"));
		Assert.Equal("id_perk_4", session.saved("perk2"));
	}

	[Fact]
	public void lockedKartIsBoughtWithEnoughCoinsOnly()
	{
		GameSession session = GameSession.returningPlayer("bool_tut_edit_racer", "bool_tut_edit_racer_race");
		// kart screen: Humvee (1,500) at 824,440 is bought at 534,500; Tank (3,000) at 824,326 is refused at 534,386
		string[] shows = _runFromRaceSetUp(session, "2000", "tap 200 688", "frames 90", "tap 824 440", "show", "tap 534 500", "frames 60", "show",
			"tap 300 300", "tap 824 326", "tap 534 386", "show");
		Assert.Contains("text \"This costs 1,500 coins.\"", shows[1]);
		Assert.Contains("text \"2,000\"", shows[1]);
		Assert.Contains("text \"500\"", shows[2]);
		Assert.Contains("text \"This costs 3,000 coins.\"", shows[3]);
		Assert.Equal("500", session.saved("int_total_coins"));
		Assert.Equal("false", session.saved("bool_locked_id_car_mighty_med_humvee"));
		Assert.Equal("true", session.saved("bool_locked_id_car_tank"));
	}
}
