using System.Linq;
using UnityEngine;
using Xunit;

// Tutorial 4 (TutorialPortalInitializor): the player builds a portal of the stones in his package, activates it, travels
// to the map's old portal at (55,33,49), opens it again on its dungeons' tab
public class TutorialPortalTests : TutorialPlay
{
	static UIPortal Panel => ui.uiPortal;

	// the ring's holes around the core's (70,33,80), the far row first, so that no stone hides the next
	static readonly Vector3i[] ring = new[] { 81, 80, 79 }.SelectMany(z => new[] { 69, 70, 71 }.Select(x => new Vector3i(x, 33, z))).Where(c => c.x != 70 || c.z != 80).ToArray();

	// a tap on the ground of a hole
	static void Tap(Vector3i hole) => Press(OnScreen(hole.x + 0.5f, hole.y + 0.02f, hole.z + 0.5f));

	// a tap on the sky, where nothing of the world is hit
	static readonly Vector2 sky = new Vector2(400f, 470f);

	// a message step: a tap within its first second does not count, one after it goes on
	static void Message(int step)
	{
		// The first press comes 10 frames in and must leave StepIndex unchanged. The second comes
		// 21 frames after that press's own 2.
		Frames(10);
		Press(sky);
		Assert.Equal(step, StepIndex);
		Frames(21);
		Press(sky);
		Next(step);
	}

	// a select step waits for the press
	void Select(int id, int step)
	{
		Frames(5);
		Assert.Equal(step, StepIndex);
		Hold(id);
		Next(step);
	}

	// the tutorial up to its ring: the messages, the walk to the marked spot, the stone selected; he then steps up to the
	// ring and turns his view onto it, dragging a finger on the right of the screen
	TutorialManager ToTheRing()
	{
		TutorialManager tutorial = StartTutorial(4);
		Message(0);
		Next(1);
		Message(2);
		Next(3);
		Message(4);
		Frames(31);
		Walk(() => StepIndex > 5);
		Assert.InRange(Vector3.Distance(player.pos, new Vector3(70.5f, 34.5f, 76.5f)), 0f, 2.5f);
		Next(6);
		Select(250, 7);
		Assert.All(ring, hole => Assert.Equal(BlockType.HintPortalBase, world.map.GetBlockType(hole.x, hole.y, hole.z)));
		Walk(() => player.pos.z > 77.3f);
		// Only 3 moves, so each moves the finger 50 px left and 100 px down.
		Drag(700f, 400f, -150f, -300f, 3);
		return tutorial;
	}

	[Fact]
	public void TutorialFourBuildsAPortalActivatesItTravelsToTheOldOneShowsItsDungeonsAndLeadsToTutorialFive()
	{
		TutorialManager tutorial = ToTheRing();
		foreach (Vector3i hole in ring)
		{
			Tap(hole);
		}
		Next(8);
		Assert.All(ring, hole => Assert.Equal(BlockType.PortalBase, world.map.GetBlockType(hole.x, hole.y, hole.z)));
		// the core goes into the centre: he taps the inner face of the far stone, over the near one
		Select(248, 9);
		Press(OnScreen(70.5f, 33.9f, 80.99f));
		Next(10);
		// Kept so the same entry can be checked again after activation, when it must have turned
		// active.
		PortalInfo built = world.portalController.GetPortalList(PortalType.Main)[1];
		Assert.Equal((new Vector3i(70, 33, 80), false), (built.key, built.isActive));
		Message(11);
		Next(12);

		// he taps his portal and activates it with his amethyst, chooses the old portal and goes
		Press(OnScreen(70.5f, 33.9f, 80.5f));
		Next(13);
		Assert.True(Panel.gameObject.activeSelf);
		Message(14);
		Click(Panel.imgPortalState);
		Next(15);
		Assert.True(built.isActive);
		// Activation uses up all the amethyst the package held.
		Assert.Equal(0, world.itemPackage.GetItemCount(Item.amethystOre.id));
		Assert.Equal("Portal 1", Panel.GetFirstPortalEntry().portalName.text);
		Click(Panel.GetFirstPortalEntry());
		Next(16);
		Click(Panel.imgPortalEnter);
		Next(17);
		Assert.InRange(Vector3.Distance(player.pos, new Vector3(55f, 34f, 49f)), 0f, 2.5f);
		Assert.False(Panel.gameObject.activeSelf);

		// shown around, he taps the old portal under his feet and its dungeons' tab
		for (int step = 18; step <= 20; step++)
		{
			Next(step);
		}
		Message(21);
		Next(22);
		Press(OnScreen(55.5f, 33.9f, 49.5f));
		Next(23);
		Click(Panel.btDungeonTab);
		Next(24);
		Assert.Equal("Werewolf Den", Panel.GetFirstPortalEntry().portalName.text);
		Frames(31);
		Press(sky);
		RunUntil(() => tutorial.quitMenu.activeSelf, 600);
		Assert.True(tutorial.unlockPortal && Panel.portalList.enabled);
		Assert.False(player.forbidPortal);

		EndAndNext(4);
	}

	[Fact]
	public void TheRingTakesOnlyPortalStonesInItsHolesADugStoneIsMarkedAgainAndTheStepWaitsForAllEight()
	{
		ToTheRing();
		BlockType At(Vector3i c) => world.map.GetBlockType(c.x, c.y, c.z);
		// a stone beside the ring is refused; seven holes filled are not enough
		Tap(new Vector3i(68, 33, 80));
		Assert.Equal(BlockType.Air, At(new Vector3i(68, 33, 80)));
		// All eight stones remain, one per hole; none was spent on the refused tap.
		Assert.Equal(8, world.itemPackage.GetItemCount(250));
		foreach (Vector3i hole in ring.Take(7))
		{
			Tap(hole);
		}
		Frames(5);
		// StepIndex 8 is the ring's step, begun in ToTheRing; it must not end with seven stones.
		Assert.Equal(8, StepIndex);
		// the core does not go into a stone's hole
		Hold(248);
		Tap(ring[7]);
		Assert.Equal(BlockType.HintPortalBase, At(ring[7]));
		// a stone dug out of its hole marks it again, and the last stone leaves that hole open
		Hold(250);
		world.blockRemover.DigBlockAt(ring[5]);
		Assert.Equal(BlockType.HintPortalBase, At(ring[5]));
		Tap(ring[7]);
		Assert.Equal(BlockType.PortalBase, At(ring[7]));
		Frames(5);
		// Seven stones are in place again with ring[5] open, so the step must not end.
		Assert.Equal(8, StepIndex);
	}
}
