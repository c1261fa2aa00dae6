/*
 * Checks single game classes directly, without running the game. Objects are built with
 * RulesTests.make, which skips constructors, and private members are reached by reflection. The
 * constructor calls RulesTests.boot, so the RootContent object exists before any test runs. Tests
 * that create GameObjects destroy them and then run one PlayerLoop frame, because Unity completes
 * Object.Destroy only at the end of a frame. The xUnit "game" collection keeps these tests from
 * running in parallel with the others in it.
 */
using System.Collections;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The cars, track pieces and scripted set pieces of issue 18, through the game's own classes.</summary>
[Collection("game")]
public class RacingMendTests
{
	public RacingMendTests() { RulesTests.boot(); }

	/// <summary>
	/// Looks the method up on the runtime type with ANY, so only instance methods are found, and
	/// the name must not be overloaded.
	/// </summary>
	static object call(object pObject, string pMethod, params object[] pArgs)
	{
		return pObject.GetType().GetMethod(pMethod, RulesTests.ANY).Invoke(pObject, pArgs);
	}

	/// <summary>Sets an enum field of the game's own (internal) enums by its value's name.</summary>
	static void setEnum(object pObject, string pField, string pValue)
	{
		FieldInfo f = RulesTests.field(pObject, pField);
		// Parsing against the field's own type lets a test set internal enums by name alone. An
		// unknown name makes Enum.Parse throw.
		f.SetValue(pObject, System.Enum.Parse(f.FieldType, pValue));
	}

	[Fact]
	public void aiCarKeepsItsJumpGoalThroughLaneHandlingAndStillCompletesATurnGoal()
	{
		// On flat ground the lane goals are handled before the jump test, in the same frame
		Car car = RulesTests.make<Car>("_control", CAR_CONTROL.AI);
		// In the IDLE state, handling lanes must leave a JUMP goal in place for the jump test
		// later in the frame.
		setEnum(car, "_state", "IDLE");
		setEnum(car, "_goal", "JUMP");
		call(car, "_handleLaneInput", 1 / 60f);
		Assert.Equal("JUMP", RulesTests.field(car, "_goal").GetValue(car).ToString());
		// In the TURN state with a TURNL goal, the goal is cleared to IDLE once lane handling
		// completes it.
		setEnum(car, "_state", "TURN");
		setEnum(car, "_goal", "TURNL");
		call(car, "_handleLaneInput", 1 / 60f);
		Assert.Equal("IDLE", RulesTests.field(car, "_goal").GetValue(car).ToString());
	}

	[Fact]
	public void trackPieceTurnsItsCollidersBackOnWhenItComesBackIntoTheWindow()
	{
		BoxCollider collider = new GameObject("TileCollider").AddComponent<BoxCollider>();
		// the tile at z -40 is in bucket 2; the window of index 10 is 4..10
		TrackPiece piece = RulesTests.make<TrackPiece>("_colliders", new Collider[] { collider }, "_pos", new WMPoint(0, 0, -40), "_enabled", true);
		// Index 10's window, 4..10, leaves out bucket 2, so the collider is switched off. Index 2
		// brings it back on.
		piece.enableBasedOnIndex(10);
		Assert.False(collider.enabled);
		piece.enableBasedOnIndex(2);
		Assert.True(collider.enabled);
		Object.Destroy(collider.gameObject);
		PlayerLoop.RunFrame();
	}

	[Fact]
	public void obstacleSwitchedOffAndOnAgainCanBeResetForTheCars()
	{
		GameObject go = new GameObject("Obstacle");
		EnvironmentObstacle obstacle = go.AddComponent<EnvironmentObstacle>();
		// Lets the component's first frame run before it is switched off and on again.
		PlayerLoop.RunFrame();
		go.SetActive(false);
		go.SetActive(true);
		// There is no assertion. The test passes as long as setCarArray and reset throw nothing
		// after the object is re-enabled.
		obstacle.setCarArray(new Car[0]);
		obstacle.reset();
		Object.Destroy(go);
		PlayerLoop.RunFrame();
	}

	[Fact]
	public void triggerForEveryCarFiresOnceForTheCarThatTouchesItAndNeverForOtherColliders()
	{
		GameObject go = new GameObject("Trigger");
		// All three colliders share one object. Two of them are given to the cars below, and the
		// wall belongs to no car.
		BoxCollider player = go.AddComponent<BoxCollider>(), rival = go.AddComponent<BoxCollider>(), wall = go.AddComponent<BoxCollider>();
		ScriptTrigger trigger = go.AddComponent<ScriptTrigger>();
		trigger.trigger = "gate";
		trigger.playerOnly = false;
		trigger.repeats = true;
		PlayerLoop.RunFrame();
		Car[] cars = { RulesTests.make<Car>("_index", 0, "_elementCollider", player), RulesTests.make<Car>("_index", 1, "_elementCollider", rival) };
		trigger.setCarArray(cars);
		int fired = 0;
		WMEventDispatcher.EventDelegate count = e => fired++;
		RalnoTec.instance.dispatcher.addEventListener("event_fire_trigger", count);
		// With playerOnly false, a car's collider fires once, while a collider that matches no
		// car's _elementCollider fires nothing.
		call(trigger, "_onCollision", wall);
		Assert.Equal(0, fired);
		call(trigger, "_onCollision", rival);
		Assert.Equal(1, fired);
		// The listener is removed so that events in later tests are not counted.
		RalnoTec.instance.dispatcher.removeEventListener("event_fire_trigger", count);
		Object.Destroy(go);
		PlayerLoop.RunFrame();
	}

	[Fact]
	public void boostAnimationStopsListeningWhenItsObjectIsDestroyed()
	{
		GameObject go = new GameObject("Stomper");
		go.AddComponent<Animation>();
		go.AddComponent<TestAnimation>();
		PlayerLoop.RunFrame();
		Object.Destroy(go);
		PlayerLoop.RunFrame();
		// _trackers is keyed by event name. Once the object is destroyed, no entry for the boost
		// event may remain.
		Assert.False(((IDictionary)RulesTests.field(RalnoTec.instance.dispatcher, "_trackers").GetValue(RalnoTec.instance.dispatcher)).Contains("event_start_boost"));
	}

	[Fact]
	public void removingAnElementOrClearingTheTrackTakesItOffTheTileAndItsSave()
	{
		TrackData track = new TrackData();
		TileData tile = new TileData(TILE_TYPE.STRAIGHT, 0, 0);
		track.addTile(tile);
		GameElementData cone = new GameElementData(GAME_ELEMENT_TYPE.CONE, 0.5f, 0);
		tile.addGameElementData(cone);
		tile.addGameElementData(new GameElementData(GAME_ELEMENT_TYPE.COIN, 0.2f, 1));
		// Only the coin remains, and the cone is gone from the tile's save line too.
		tile.removeElement(cone);
		Assert.Single(tile.elements);
		Assert.DoesNotContain("CONE", tile.getSaveString(0));
		track.clearData();
		Assert.Empty(tile.elements);
		// After clearData the tile's save line ends as a self-closing element, which means it has
		// no child elements.
		Assert.EndsWith("/>\n", tile.getSaveString(0));
	}
}
