/*
 * Drives the game's tweener, tween eases, sound, asset manager and helpers directly, stepping each
 * at fixed frame times and checking end values. The tween tests have completion handlers and a
 * dispatcher listener stop or start tweens while the tweener is mid-update, and check that other
 * tweens still end or stop where they should. The asset tests queue the same bundle more than once
 * and count how often each batch's callback fires.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Tweening, sound, asset loading and utilities (issue 17), through the game's own classes.</summary>
[Collection("game")]
public class TweenSoundMendTests
{
	public TweenSoundMendTests() { RulesTests.boot(); }

	/// <summary>
	/// Steps at 60 frames per second, so 10 frames are about 0.17 s, enough to finish a 0.1 s tween
	/// but not a 1 s one.
	/// </summary>
	static void run(WMTweener pTweener, int pFrames)
	{
		for (int i = 0; i < pFrames; i++) { pTweener.update(1 / 60f); }
	}

	[Fact]
	public void tweenHandlersMayStopTheirOwnThreadOrAllTweensDuringTheUpdate()
	{
		WMTweener tweener = new WMTweener();
		WMData own = new WMData(), other = new WMData();
		// Thread a ends at about frame 6 and its handler stops both threads mid-update, so y must
		// freeze where b had got to, between 0.01 and 0.5.
		tweener.tween(own, 0.1f, WMTweener.tweenDict("x", 1), true, "", 0, "a").onComplete(p => { tweener.stop(own, "a"); tweener.stop(own, "b"); });
		tweener.tween(own, 1f, WMTweener.tweenDict("y", 1), true, "", 0, "b");
		run(tweener, 10);
		Assert.Equal(1f, own.getFloat("x"));
		Assert.InRange(own.getFloat("y"), 0.01f, 0.5f);
		tweener.tween(other, 1f, WMTweener.tweenDict("x", 1));
		// Stopping every tween from inside a handler must still leave this tween's end value of 2
		// written and cut other's 1 s tween partway.
		tweener.tween(own, 0.1f, WMTweener.tweenDict("x", 2)).onComplete(p => tweener.stopAllTweens());
		run(tweener, 60);
		Assert.Equal(2f, own.getFloat("x"));
		Assert.InRange(other.getFloat("x"), 0.01f, 0.5f);
	}

	[Fact]
	public void tweensStartedByHandlersDuringTheUpdateRunToTheirEnd()
	{
		WMTweener tweener = new WMTweener();
		WMData first = new WMData(), second = new WMData();
		// A listener of the all-tweens-complete event moves the target on once more.
		WMEventDispatcher.EventDelegate onDone = e => { if (e.data["target"] == first && first.getFloat("y") == 0) tweener.tween(first, 0.1f, WMTweener.tweenDict("y", 2)); };
		// The check on y being 0 lets the listener add just one follow-up tween, and it is removed
		// after the run so later tweens do not trigger it.
		RalnoTec.instance.dispatcher.addEventListener("event_tweens_complete", onDone);
		tweener.tween(first, 0.1f, WMTweener.tweenDict("x", 1));
		run(tweener, 20);
		RalnoTec.instance.dispatcher.removeEventListener("event_tweens_complete", onDone);
		Assert.Equal(2f, first.getFloat("y"));
		// One thread of the first target ends while another's handler overwrites the second target's tween.
		tweener.tween(second, 1f, WMTweener.tweenDict("x", 1));
		tweener.tween(first, 0.05f, WMTweener.tweenDict("x", 0), true, "", 0, "a");
		// The handler replaces second's 1 s tween with a 0.1 s tween to 5, which the 20 frames
		// (about 0.33 s) complete.
		tweener.tween(first, 0.05f, WMTweener.tweenDict("y", 0), true, "", 0, "b").onComplete(p => tweener.tween(second, 0.1f, WMTweener.tweenDict("x", 5)));
		run(tweener, 20);
		Assert.Equal(5f, second.getFloat("x"));
		// ... or overwrites its own target's thread that has just ended.
		tweener.tween(first, 0.05f, WMTweener.tweenDict("x", 1), true, "", 0, "a");
		tweener.tween(first, 0.05f, WMTweener.tweenDict("y", 1), true, "", 0, "b").onComplete(p => tweener.tween(first, 0.1f, WMTweener.tweenDict("x", 5), true, "", 0, "a"));
		run(tweener, 20);
		Assert.Equal(5f, first.getFloat("x"));
	}

	[Fact]
	public void rockBounceAndSlamInEndWithTheElementInPlace()
	{
		WMTweener tweener = new WMTweener();
		Element rock = new Element(null);
		// Thirty frames are 0.5 s; the rock must end at a rotation of exactly 0.
		WMTweenUtils.easeRockBounceIn(rock, tweener, 20f);
		run(tweener, 30);
		Assert.Equal(0f, rock.renderable.rotationZ);
		Element slam = new Element(null);
		slam.pos.to(100, 50, 0);
		// One frame in, the element is far to the left (x below -500); 60 more frames must return
		// it to 100,50.
		WMTweenUtils.easeSlamInFromDir(slam, tweener, TWEEN_DIR.LEFT);
		run(tweener, 1);
		Assert.True(slam.pos.x < -500);
		run(tweener, 60);
		Assert.Equal(100f, slam.pos.x);
		Assert.Equal(50f, slam.pos.y);
	}

	[Fact]
	public void timesShowTheirHundredths()
	{
		// 75.25 s is 1 minute, 15 seconds and 25 hundredths.
		Assert.Equal("01:15.25", WMUtils.convertFloatToTimeString(75.25f));
	}

	[Fact]
	public void stoppingMusicBeforeAnyHasPlayedDoesNothing()
	{
		WMSound sound = new WMSound();
		sound.setGameObject(new GameObject("NoMusic"));
		// Passes as long as no exception is thrown.
		sound.stopMusic();
	}

	[Fact]
	public void aBundleWithoutItsObjectQueuedTwiceCompletesItsBatchOnce()
	{
		string file = Application.dataPath + "/AssetBundles/test/Empty.flBundle";
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		// An empty file with the bundle extension gives a bundle with no object in it.
		File.WriteAllText(file, "");
		try
		{
			WMAssetManager assets = new WMAssetManager();
			assets.loader = new GameObject("Loader").AddComponent<WMLoader>();
			int done = 0;
			assets.loadAssetBundle("test/Empty", e => done++);
			assets.loadAssetBundle("test/Empty");
			assets.update(1 / 60f);
			assets.update(1 / 60f);
			PlayerLoop.RunFrame();
			Assert.Equal(1, done);
			Assert.True(assets.isAssetLoaded("test/Empty"));
		}
		finally { File.Delete(file); }
	}

	[Fact]
	public void eachLoadCallbackFiresOnlyForItsOwnBatch()
	{
		WMAssetManager assets = new WMAssetManager();
		// Registers an object under this name, so both batches and the third load without a
		// callback ask for something already present; each callback must fire once.
		assets.addCustomAsset("Loaded", new GameObject("Loaded"));
		int first = 0, second = 0;
		assets.loadAssetBundle("Loaded", e => first++);
		assets.loadAssetBundle("Loaded", e => second++);
		for (int i = 0; i < 20; i++) { assets.update(0.05f); }
		assets.loadAssetBundle("Loaded");
		for (int i = 0; i < 20; i++) { assets.update(0.05f); }
		Assert.Equal(1, first);
		Assert.Equal(1, second);
	}

	[Fact]
	public void seededRandomStringsStayInTheirCharacterSet()
	{
		// This seed's first draw is 0x3fffffe6, which rounds to 1.0 as a float.
		Type type = typeof(WMTweener).Assembly.GetType("WMSeededRandom");
		object random = Activator.CreateInstance(type, 45040042);
		Assert.Equal("b", type.GetMethod("getRandomString").Invoke(random, new object[] { 1, "ab" }));
	}
}
