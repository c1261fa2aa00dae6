using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The finds of issue 19: UI elements, worlds, input and geometry, through the game's own classes.</summary>
[Collection("game")]
public class ElementMendTests
{
	public ElementMendTests() { RulesTests.boot(); }

	[Fact]
	public void textElementWithoutTextMeshTakesOrderAndLineSpacing()
	{
		TextElement text = new TextElement(WMUtils.dictionaryFromStringsandValues("id", "noText", "order", 2, "lineSpacing", 1.5f));
		Assert.Equal("noText", text.root.name);
	}

	[Fact]
	public void worldDisposedBeforeItsTweenerWasReadCleansUp()
	{
		typeof(World).GetField("__tweener", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		World world = RulesTests.make<World>("_elementManager", new ElementManager("test"));
		world.dispose();
		Assert.Null(RulesTests.field(world, "_elementManager").GetValue(world));
	}

	[Fact]
	public void trayDragBeforeAnyFrameStaysFiniteAndANewPressCancelsTheSnapBack()
	{
		Element tray = new Element(WMUtils.dictionaryFromStringsandValues("id", "displayTray", "rotY", 100f));
		WorldUI ui = RulesTests.make<WorldUI>("_flagAllowRotation", true, "_timerTarget", new WMData(), "_displayTray", tray, "_displayRotation", 285f);
		MethodInfo input = typeof(WorldUI).GetMethod("_onEventInput", RulesTests.ANY);
		WMPointer pointer = new WMPointer("test", 0);
		// press and move before any frame has recorded the drag's frame time
		input.Invoke(ui, new object[] { "input_mouse", INPUT_PHASE.DOWN, pointer });
		input.Invoke(ui, new object[] { "input_mouse", INPUT_PHASE.MOVE, pointer });
		Assert.True(float.IsFinite((float)RulesTests.field(ui, "_dragVelocity").GetValue(ui)));
		// release, and press again within the idle time: the tray stays where the new drag holds it
		input.Invoke(ui, new object[] { "input_mouse", INPUT_PHASE.UP, pointer });
		input.Invoke(ui, new object[] { "input_mouse", INPUT_PHASE.DOWN, pointer });
		World.tween.update(3.5f);
		World.tween.update(0.5f);
		Assert.Equal(100f, tray.renderable.rotationY);
	}

	[Fact]
	public void heldPointerIsSeenAsInputAndItsDeltaLineFollowsRecentMotion()
	{
		// one frame of the player loop with the mouse button held or not, polled as Main polls it
		WMInput wmInput = new WMInput();
		System.Action<bool> frame = held =>
		{
			Input.SetMouseButton(0, held);
			typeof(Input).GetMethod("BeginFrame", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
			wmInput.update(1 / 60f);
			typeof(Input).GetMethod("EndFrame", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
		};
		frame(true);
		frame(true);
		Assert.True(wmInput.getInput("input_mouse"));
		Assert.True(wmInput.getAnyInput());
		frame(false);
		Assert.False(wmInput.getAnyInput());
		// the start of deltaLine moves to the pointer every 0.2 s and a later move keeps it there
		WMPointer pointer = new WMPointer("test", 0);
		pointer.begin(0, 0);
		pointer.move(10, 0);
		pointer.update(0.3f);
		pointer.move(20, 0);
		Assert.Equal(10f, pointer.deltaLine.p0.x);
	}

	[Fact]
	public void projectingALineOntoItselfGivesItsOwnEndNotNaN()
	{
		foreach (float x in new[] { 1f, 3f })
		{
			WMLine projected = new WMLine(0, 0, x, 1).projectOntoLine(new WMLine(0, 0, x, 1));
			Assert.Equal(x, projected.p1.x, 2);
			Assert.Equal(1f, projected.p1.y, 2);
		}
	}
}
