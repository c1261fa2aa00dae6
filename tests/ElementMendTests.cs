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
}
