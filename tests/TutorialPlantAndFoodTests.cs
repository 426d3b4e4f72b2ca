/*
 * Plays tutorial three through its steps with the TutorialPlay helpers and checks the world, the
 * package and the hunger after each. The grass is cut for seeds, the ground is ploughed, the wheat
 * is sown and ripens overnight, and bread is baked in the converter panel and eaten. Each Next(n)
 * runs frames until step n+1 has begun, so the asserts between those calls see the state at a
 * known step.
 */
using UnityEngine;
using Xunit;

public class TutorialPlantAndFoodTests : TutorialPlay
{
	[Fact]
	public void TutorialThreeCutsGrassForSeedsPloughsSowsRipensTheWheatOverNightBakesBreadAndEatsItThenGoesOnToTutorialFour()
	{
		TutorialManager tutorial = StartTutorial(3);
		ItemPackage package = world.itemPackage;
		Next(0);
		// done never holds, so the finger stays in the middle for the full 60 frames, long enough
		// to cut the grass at (69,33,73) down to air.
		Press(middle, () => false, 60);
		Assert.Equal(BlockType.Air, world.map.GetBlockType(69, 33, 73));
		// a drag down the screen turns the view to the ground, then the player walks over the seed
		Drag(400f, 460f, 0f, -440f, 1);
		Drag(400f, 460f, 0f, -440f, 1);
		Walk(() => StepIndex > 2);
		Next(3);
		// walking over the seed brings the seeds of id 12 up to six.
		Assert.Equal(6, package.GetItemCount(12));
		Hold(263);
		Next(4);
		// the hoe ploughs the ground where the grass grew, and the seeds are sown there
		Press(OnScreen(69.5f, 33f, 73.5f));
		// the ploughed block is the one under the cut grass, one lower at y 32.
		Assert.Equal(BlockType.FarmLand, world.map.GetBlockType(69, 32, 73));
		Next(6);
		Hold(12);
		Next(7);
		Press(OnScreen(69.5f, 33f, 73.5f));
		Vector3i wheat = tutorial.WheatPos;
		Assert.Equal((69, 33, 73, BlockType.Wheat), (wheat.x, wheat.y, wheat.z, world.map.GetBlockType(69, 33, 73)));
		Next(8);
		// sowing uses one seed, six down to five.
		Assert.Equal(5, package.GetItemCount(12));

		// the night: a tap darkens the screen, and the wheat is ripe when the black mask has faded
		Frames(30);
		Press(middle);
		Assert.True(ui.blackMask.enabled);
		// the wheat starts with metadata 0 and reaches BlockWheat.MAX_META_DATA by step 11.
		Assert.Equal(0, world.map.GetBlockMetaData(wheat.x, wheat.y, wheat.z));
		Next(10);
		Assert.Equal(BlockWheat.MAX_META_DATA, world.map.GetBlockMetaData(wheat.x, wheat.y, wheat.z));
		Press(middle, () => false, 60);
		Walk(() => StepIndex > 12);
		Next(13);
		Assert.Equal(4, package.GetItemCount(Item.ripeWheat.id));
		Hold(241);
		Next(14);
		Press(OnScreen(69.5f, 33f, 75.5f));
		Assert.Equal((69, 33, 75, BlockType.Oven), (tutorial.OvenPos.x, tutorial.OvenPos.y, tutorial.OvenPos.z, world.map.GetBlockType(69, 33, 75)));

		NewUIConverter panel = ui.uiConverter;
		Next(16);
		Press(middle);
		Assert.True(panel.gameObject.activeSelf);
		Step();
		Click(panel.GetCraftEntry(Item.bread.id).imgBt);
		Next(18);
		Click(panel.imgBtAdd);
		Next(19);
		// queuing the bread takes all four ripe wheat.
		Assert.Equal(0, package.GetItemCount(Item.ripeWheat.id));
		Click(panel.imgFuelButton);
		Next(20);
		Click(panel.GetFuelEntry(33).imgBt);
		// the wait holds until the oven has baked the bread
		Assert.Equal((22, 1, 0), (StepIndex, package.GetItemCount(33), panel.itemConverter.GetCurrentCompounds()[0].finished));
		Next(22);
		Assert.Equal(1, panel.itemConverter.GetCurrentCompounds()[0].finished);
		Click(panel.uiQueueEntrys[0].imgBt);
		Next(23);
		Assert.Equal(1, package.GetItemCount(Item.bread.id));
		Click(panel.imgClose);
		Next(24);
		Assert.Equal(8, player.hungerController.GetFoodLevel());
		Frames(30);
		Press(middle);
		Next(25);
		Hold(Item.bread.id);
		Next(26);
		Press(middle, () => false, 40);
		Assert.True(tutorial.IsEated);
		// eating the one bread raises the food level from 8 to 13.
		Assert.Equal((0, 13), (package.GetItemCount(Item.bread.id), player.hungerController.GetFoodLevel()));

		// the next world expected is 4.
		EndAndNext(3);
	}

	[Fact]
	public void WhileTheGrassIsCutThePlayerStandsStillAndTheSeedStepWaitsUntilHeWalksOverTheSixthSeed()
	{
		StartTutorial(3);
		Next(0);
		Vector3 at = player.pos;
		Walk(() => false, 100);
		Assert.Equal(at, player.pos);
		Press(middle, () => false, 60);
		Frames(90);
		// five seeds are in the package while step 2 waits for the sixth.
		Assert.Equal((2, 5), (StepIndex, world.itemPackage.GetItemCount(12)));
		Walk(() => StepIndex > 2);
		Assert.Equal(6, world.itemPackage.GetItemCount(12));
		Assert.NotEqual(at, player.pos);
	}
}
