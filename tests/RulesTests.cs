/*
 * Holds the reflection helpers that the other game-class tests share (ANY, boot, make, field) and
 * checks the scoring rules: fists and coin rewards per track type, cup points per place, and the
 * cup trophy by total points. Objects from make have no constructor run, so every field is null or
 * zero except the ones named.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xunit;

/// <summary>The rules the races rest on, through the game's own (private) functions.</summary>
[Collection("game")]
public class RulesTests
{
	/// <summary>
	/// Instance members only, so field and GetMethod with these flags never find static members.
	/// </summary>
	internal const BindingFlags ANY = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

	public RulesTests() { boot(); }

	/// <summary>The object the game's assets and sounds hang on, as the boot scene and Main set it.</summary>
	internal static void boot()
	{
		// Returns early when the root already exists, so every test constructor can call boot.
		if (UnityEngine.GameObject.FindGameObjectWithTag("RootContent") != null) { return; }
		UnityEngine.GameObject root = new UnityEngine.GameObject("RootContent");
		root.tag = "RootContent";
		RalnoTec.instance.sound.setGameObject(root);
	}

	/// <summary>A T made without its constructor, with the named fields set (name, value, ...).</summary>
	internal static T make<T>(params object[] pFields)
	{
		object o = RuntimeHelpers.GetUninitializedObject(typeof(T));
		// Arguments come in name/value pairs. An odd count makes pFields[i + 1] throw
		// IndexOutOfRangeException.
		for (int i = 0; i < pFields.Length; i += 2) { field(o, (string)pFields[i]).SetValue(o, pFields[i + 1]); }
		return (T)o;
	}

	internal static FieldInfo field(object pObject, string pName)
	{
		Type t = pObject.GetType();
		// Walks up through base types to find inherited private fields. A name found nowhere
		// leaves t null, and the next GetField call throws.
		while (t.GetField(pName, ANY) == null) { t = t.BaseType; }
		return t.GetField(pName, ANY);
	}

	static TrackDefData track(string pId, string pType, params int[] pFistsReq)
	{
		// The final list holds the track's fist goals, for example 4, 2, 0.
		return new TrackDefData(pId, pId, pType, "danville", "", false, null, new List<int>(pFistsReq));
	}

	static WorldDefData world(string pId, TrackDefData pTrack)
	{
		Dictionary<string, TrackDefData> none = new Dictionary<string, TrackDefData>();
		// The world holds just this one track. The two other dictionaries are empty.
		return new WorldDefData(pId, pId, "", new Dictionary<string, TrackDefData> { { pTrack.id, pTrack } }, none, none, false);
	}

	[Theory]
	[InlineData("race", 1, 2, 3, 4)]	// places
	[InlineData("elim", 3, 2, 1, 0)]	// laps survived
	[InlineData("coin", 22, 20, 17, 16)]	// coins of 25: goals 70/80/90 %, truncated
	[InlineData("time", 22, 20, 17, 16)]	// boost pads of 25
	[InlineData("missile", 0, 2, 4, 5)]	// hits, against the track's goals 4/2/0
	public void resultEarnsThreeTwoOneOrNoFists(string pType, int p3, int p2, int p1, int p0)
	{
		TrackDefData data = track("t", pType, 4, 2, 0);
		// The track has 25 coins and 25 boost pads, the totals the coin and time results are
		// measured against.
		WorldGameplay gameplay = make<WorldGameplay>("_xmlTrackData", data, "_xmlWorldData", world("w", data), "_track", make<Track>("_numCoins", 25, "_numBoosts", 25));
		int[] results = { p3, p2, p1, p0 };
		int[] rewards = { 3000, 2000, 1000, 250 };
		for (int i = 0; i < 4; i++)
		{
			// The reward is zeroed each round, so the assertion below sees only this call's
			// payout.
			RalnoTec.instance.setInt("int_coin_reward", 0);
			int r = results[i];
			// The same result goes into all five arguments, so whichever one a type reads gets it.
			// For coins, 22 of 25 meets the truncated 90 % goal (22.5 becomes 22) and earns 3
			// fists, while 16 misses 70 % (17) and earns 0.
			Assert.Equal(3 - i, typeof(WorldGameplay).GetMethod("_calculateFistsEarned", ANY).Invoke(gameplay, new object[] { data.type, r, r, r, r, r }));
			// The payout is the fist reward plus the result itself. For example, 22 coins at 3
			// fists gives 3,022.
			Assert.Equal(rewards[i] + r, RalnoTec.instance.getInt("int_coin_reward"));
		}
		// Later, worse results in this loop leave the stored 3 in place.
		Assert.Equal(3, data.fistsEarned);	// a worse run never lowers the stored fists
	}

	[Fact]
	public void cupRaceGivesThreeTwoOrOnePointsToTheTopThree()
	{
		RalnoTec.instance.setObject("object_world_dict", new Dictionary<string, WorldDefData> { { "w", world("w", track("t", "race")) } });
		RalnoTec.instance.setString("string_que_world", "w");
		RalnoTec.instance.setString("string_que_track", "t");
		int[] points = { 3, 2, 1, 0 };
		for (int place = 1; place <= 4; place++)
		{
			RalnoTec.instance.setInt("int_placement", place);
			// Points are reset to 10 each round. Constructing and disposing the end screen is what
			// adds the place's points.
			RalnoTec.instance.setInt("int_cup_points", 10);
			new ScreenEndGameCup(new Dictionary<string, object> { { "id", "cup" } }).dispose();
			Assert.Equal(10 + points[place - 1], RalnoTec.instance.getInt("int_cup_points"));
		}
	}

	[Fact]
	public void cupPointsEarnBronzeSilverOrGoldTrophy()
	{
		// For example, 4 points earn bronze (1), 10 earn silver (2) and 16 earn gold (3).
		int[] trophy = { 0, 0, 0, 0, 1, 1, 1, 1, 1, 1, 2, 2, 2, 2, 2, 2, 3, 3, 3 };	// by points 0..18
		RalnoTec.instance.setObject("object_cup", new CupDefData("id_cup", "cup", "", new Dictionary<string, TrackDefData> { { "id_cup_race", track("id_cup_race", "race") } }, false));
		DataCloud.instance.setString("string_pref_track", "id_cup_race");
		for (int points = 0; points < trophy.Length; points++)
		{
			RalnoTec.instance.setInt("int_cup_points", points);
			// _getEndInfo reads int_cup_points and sets _fists, so the screen needs no constructor
			// run.
			ScreenEndGameCupFinal screen = make<ScreenEndGameCupFinal>();
			typeof(ScreenEndGameCupFinal).GetMethod("_getEndInfo", ANY).Invoke(screen, null);
			Assert.Equal(trophy[points], field(screen, "_fists").GetValue(screen));
		}
	}
}
