using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialBasicTests : TutorialPlay
{
	int Count(int id) => world.itemPackage.GetItemCount(id);

	[Fact]
	public void TheBasicTutorialTurnsWalksChopsTheTreeCraftsAndPlacesATableThenItsNextButtonStartsTheBuildTutorial()
	{
		StartTutorial(0);
		Drag(300f, 360f, 500f, 0f);
		Assert.Equal(0, StepIndex); // 75 degrees, not yet the 120 asked
		Drag(300f, 360f, 500f, 0f);
		Assert.Equal(1, StepIndex);
		Walk(() => StepIndex > 1); // 4 m
		Next(2); // the view turns to the spot beside the tree; the joystick comes back after a second
		Walk(() => StepIndex > 3);
		Assert.True(Vector3.Distance(player.pos, new Vector3(70.5f, 34.5f, 62.5f)) < 2.5f);
		Next(4);
		Frames(10);
		Press(middle); // a tap, and the tutorial holds the touch on the tree's top itself
		Next(5);
		Assert.Equal(BlockType.Air, world.map.GetBlockType(68, 34, 62));
		Next(6);
		Press(middle, () => StepIndex > 7); // the player holds the touch on the trunk
		Assert.Equal(BlockType.Air, world.map.GetBlockType(68, 33, 62));
		Frames(30);
		Assert.Equal((8, 0), (StepIndex, Count(5))); // the wood still lies on the ground
		Walk(() => StepIndex > 8);
		// walking over the wood picks up the 2 dropped blocks of item 5.
		Assert.Equal(2, Count(5));

		NewUITabCrafting crafting = ui.uiPackage.uiTabCrafting;
		Click(ui.uiPlaying.imgPackage);
		Click(ui.uiPackage.uiTabHolder.btTabs[2]);
		Assert.Equal(11, StepIndex);
		Click(crafting.GetCraftEntry(252).imgBt);
		Assert.Equal(11, StepIndex); // the table, not the planks asked
		Click(crafting.GetCraftEntry(33).imgBt);
		Click(crafting.imgCrafting);
		// the planks and the table each pass two steps, but only once crafted: 11 to 13, then 13
		// to 15.
		Assert.Equal((13, 4), (StepIndex, Count(33)));
		Click(crafting.GetCraftEntry(252).imgBt);
		Click(crafting.imgCrafting);
		Assert.Equal((15, 1), (StepIndex, Count(252)));
		Click(ui.uiPackage.imgClose);
		Hold(252);
		// holding the table, item 252, is a step of its own.
		Assert.Equal(17, StepIndex);
		Press(middle);
		Assert.Equal(18, StepIndex);
		Assert.Equal(0, Count(252));
		// where the table lands depends on where the player stands, so a 12 x 12 square at y 33 is
		// searched.
		Assert.Contains(BlockType.CraftingTable, from x in Enumerable.Range(62, 12) from z in Enumerable.Range(56, 12) select world.map.GetBlockType(x, 33, z));
		EndAndNext(0);
	}
}
