using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The five slips of issue 8, each where a job shows it.</summary>
[Collection("game")]
public class SlipTests
{
	public SlipTests() { RulesTests.boot(); }

	/// <summary>A save with the tutorials seen and these keys set, that boots to "Tap to Play".</summary>
	static GameSession seenSave(params string[] pKeys)
	{
		GameSession s = GameSession.returningPlayer("bool_tut_edit_racer", "bool_tut_edit_racer_race", "bool_tut_edit_racer_cup", "bool_tut_race");
		for (int i = 0; i < pKeys.Length; i += 2) { s.setSaved(pKeys[i], pKeys[i + 1]); }
		return s;
	}

	[Fact]
	public void beatingEveryTrackOfAWorldIsKeptInTheSave()
	{
		GameSession s = seenSave("int_fists_id_race_1_2", "0", "int_fists_tutorial_race_1", "0", "int_fists_exhib_race_1", "0");
		for (int i = 1; i <= 6; i++) { s.setSaved("int_fists_id_challenge_1_" + i, "0"); }
		// Tap to Play, world 1, its first race, GO; the race's last track finishes
		s.run("frames 300", "tap 512 150", "frames 300", "tap 312 409", "frames 120", "tap 775 556", "tap 320 63", "frames 1200");
		Assert.NotEqual("-1", s.saved("int_fists_id_race_1_1"));
		Assert.Equal("true", s.saved("bool_zone_beat_id_world_1"));
	}

	[Fact]
	public void eliminationCardStaysToShowUntilShown()
	{
		GameSession s = new GameSession();
		s.run("frames 1");
		Assert.Equal("true", s.saved("bool_tut_elim"));
		s.setSaved("bool_tut_elim", "false");
		s.run("frames 1");
		Assert.Equal("false", s.saved("bool_tut_elim"));
	}

	[Fact]
	public void musicFadeInEndsAtItsVolume()
	{
		GameObject container = new GameObject("MusicTest");
		WMSoundContainer clips = container.AddComponent<WMSoundContainer>();
		clips.sounds = new List<AudioClip> { new AudioClip { name = "music_test" } };
		RalnoTec.instance.assets.addCustomAsset("Prefabs/Sound/MusicTest", container);
		WMSound sound = new WMSound();
		sound.setGameObject(container);
		sound.loadSoundContainer("MusicTest");
		sound.fadeInMusic("music_test", 0.5f);
		for (int i = 0; i < 60; i++) { sound.update(1 / 60f); }
		Assert.Equal(0.5f, container.GetComponent<AudioSource>().volume);
	}

	[Fact]
	public void firstFinishAddsItsFistsToTheWorldTotal()
	{
		TrackDefData track = new TrackDefData("id_race_1_1", "r", "race", "danville", "", false, null, null);
		track.fistsEarned = -1;	// unplayed, as the save loads it; then the saved total
		DataCloud.instance.setInt("int_race_fist_id_world_1", 5);
		track.fistsEarned = 2;
		Assert.Equal(7, DataCloud.instance.getInt("int_race_fist_id_world_1"));
	}

	[Fact]
	public void cupRaceScreenCountsPointsOfEighteen()
	{
		GameSession s = seenSave("bool_locked_id_cup_race", "false");
		// Tap to Play, five swipes to the cup, the cup race, GO; the first race ends
		string output = s.run("frames 300", "tap 512 150", "frames 300", "drag 700 409 400 409", "drag 700 409 400 409", "drag 700 409 400 409", "drag 700 409 400 409", "drag 700 409 400 409", "tap 562 409", "frames 120", "tap 918 556", "tap 270 63", "frames 1500", "show");
		Assert.Matches("points\\\\n\\d+ / 18\"", output);
	}
}
