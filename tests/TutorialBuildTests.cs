using UnityEngine;
using Xunit;

public class TutorialBuildTests : TutorialPlay
{
	TutorialManager tutorial;

	BlockType At(int x, int y, int z) => world.map.GetBlockType(x, y, z);

	// a tap with the held stone on a face of the wall or the ground
	void Fill(float x, float y, float z) => Press(OnScreen(x, y, z));

	// plays tutorial 1 up to its last step: digs the eight stones with the pickaxe, walks to the building and takes the stone
	void PlayToTheHoles()
	{
		tutorial = StartTutorial(1);
		Frames(30);
		Press(middle); // the pickaxe was shown
		for (int i = 0; i < 8; i++)
		{
			// two columns of four at z = 72, so i = 5 gives (69, 35).
			int x = 68 + i % 2, y = 33 + i / 2;
			Press(OnScreen(x + 0.5f, y + 0.5f, 72f), () => At(x, y, 72) == BlockType.Air);
		}
		// the air wall at (70, 33, 64) blocks the way until the eight stones, item 4, are
		// collected.
		Assert.Equal((1, BlockType.AirWall), (StepIndex, At(70, 33, 64))); // the stones lie on the ground
		Walk(() => StepIndex > 1);
		Assert.Equal((8, BlockType.Air), (world.itemPackage.GetItemCount(4), At(70, 33, 64)));
		Next(2);
		Walk(() => StepIndex > 3);
		Next(4);
		Frames(30);
		Press(middle); // the holes were shown
		Hold(4);
		// holding the stone shows the hint in the top hole, at (64, 35, 48).
		Assert.Equal((7, BlockType.HintStone), (StepIndex, At(64, 35, 48)));
	}

	[Fact]
	public void TheBuildTutorialDigsStoneWalksToTheBuildingAndFillsItsHolesThenItsNextButtonStartsTheCombatTutorial()
	{
		PlayToTheHoles();
		Fill(64.5f, 33f, 48.5f); // the ground in the holes
		Fill(64.5f, 33f, 47.5f);
		Fill(64.5f, 34f, 48.5f); // the stone just placed
		Assert.Equal(7, StepIndex);
		Fill(64.5f, 36f, 48.5f); // the wall's underside above the last hole
		Assert.Equal(8, StepIndex);
		// all four holes are now stone.
		Assert.Equal((BlockType.Stone, BlockType.Stone, BlockType.Stone, BlockType.Stone), (At(64, 33, 48), At(64, 33, 47), At(64, 34, 48), At(64, 35, 48)));
		// the end menu's stay button goes on playing, moving only; the skip button then leads to the next tutorial
		EndMenu("BtStay");
		Assert.False(tutorial.quitMenu.activeSelf);
		// after staying, the player may move and turn but may not tap or dig.
		Assert.Equal((true, true, false, false), (tutorial.inputHandler.isMovable, tutorial.inputHandler.isRotatable, tutorial.inputHandler.isInteractable, tutorial.inputHandler.isDiggable));
		Assert.Equal(1f, Time.timeScale);
		Click(tutorial.btSkip.GetComponent<UIButton>());
		RunUntil(() => World.instance != null && World.instance.isLoaded, 600);
		Assert.Equal(2, GlobalData.worldID);
	}

	[Fact]
	public void AStoneBesideTheHolesDoesNotCountAndOneDugOutOfAHoleLeavesTheHintThereUntilItIsFilledAgain()
	{
		PlayToTheHoles();
		// a stone outside the holes is placed but does not move the step.
		Fill(63.5f, 33f, 49.5f);
		Assert.Equal(BlockType.Stone, At(63, 33, 49));
		Fill(64.5f, 33f, 48.5f);
		Fill(64.5f, 33f, 47.5f);
		Fill(64.5f, 34f, 48.5f);
		Hold(291);
		// the press with item 291 lasts until the stone in the hole at (64, 34, 48) is gone.
		Press(OnScreen(64f, 34.5f, 48.5f), () => At(64, 34, 48) != BlockType.Stone);
		Assert.Equal((7, BlockType.HintStone), (StepIndex, At(64, 34, 48)));
		Hold(4);
		Fill(64.5f, 36f, 48.5f);
		// filling the top hole is not enough while the dug one is empty.
		Assert.Equal(7, StepIndex);
		Fill(64.5f, 34f, 48.5f);
		Assert.Equal(8, StepIndex);
	}
}
