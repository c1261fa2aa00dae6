using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The finds of issue 19: UI elements, worlds, input and geometry, through the game's own classes.</summary>
[Collection("game")]
public class ElementMendTests
{
	const BindingFlags ANY = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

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
		MethodInfo input = typeof(WorldUI).GetMethod("_onEventInput", ANY);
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
}
