using System.Linq;
using UnityEngine;
using Xunit;

// Tutorial 4 (TutorialPortalInitializor): the player builds a portal of the stones in his package, activates it, travels
// to the map's old portal at (55,33,49), opens it again on its dungeons' tab
public class TutorialPortalTests : GameRun
{
	static UIPortal Panel => MonoInstance<GameSceneController>.instance.uiPortal;

	// the ring's holes around the core's (70,33,80), the far row first, so that no stone hides the next
	static readonly Vector3i[] ring = new[] { 81, 80, 79 }.SelectMany(z => new[] { 69, 70, 71 }.Select(x => new Vector3i(x, 33, z))).Where(c => c.x != 70 || c.z != 80).ToArray();

	// a tap of a finger at a screen point, or where a point of the world shows
	static void Tap(Vector3 at)
	{
		Touch(0, at.x, at.y, TouchPhase.Began);
		Touch(0, at.x, at.y, TouchPhase.Ended);
		Input.SetTouches();
		Step();
	}

	static void Tap(float x, float y, float z) => Tap(Camera.mainCamera.WorldToScreenPoint(new Vector3(x, y, z)));

	// a tap on the ground of a hole
	static void Tap(Vector3i hole) => Tap(hole.x + 0.5f, hole.y + 0.02f, hole.z + 0.5f);

	static void Click(Component widget)
	{
		UICamera.Notify(widget.gameObject, "OnClick", null);
		Step();
	}

	static void Until(System.Func<bool> done)
	{
		for (int i = 0; i < 600 && !done(); i++)
		{
			Step();
		}
	}

	// runs until the step after this one has begun
	static void Done(int step)
	{
		Until(() => StepIndex > step);
		Assert.Equal(step + 1, StepIndex);
	}

	static void TapSky() => Tap(new Vector3(400f, 470f, 0f));

	// a message step: a tap within its first second does not count, one after it goes on
	static void Message(int step)
	{
		Frames(10);
		TapSky();
		Assert.Equal(step, StepIndex);
		Frames(21);
		TapSky();
		Done(step);
	}

	// the left thumb pushes the joystick forward until done() holds
	static void Walk(System.Func<bool> done)
	{
		Touch(1, 100f, 100f, TouchPhase.Began);
		Touch(1, 100f, 160f, TouchPhase.Moved);
		Until(done);
		Touch(1, 100f, 160f, TouchPhase.Ended);
		Input.SetTouches();
	}

	// a press on the hot-bar's slot that holds the item
	void Press(int id)
	{
		int slot = Enumerable.Range(0, 6).First(i => world.itemPackage.GetItemPackageEntry(i)?.id == id);
		GameObject button = MonoInstance<GameSceneController>.instance.uiPlaying.itemEntrys[slot].gameObject;
		UICamera.Notify(button, "OnPress", true);
		UICamera.Notify(button, "OnPress", false);
	}

	// a select step waits for the press
	void Select(int id, int step)
	{
		Frames(5);
		Assert.Equal(step, StepIndex);
		Press(id);
		Done(step);
	}

	// the tutorial up to its ring: the messages, the walk to the marked spot, the stone selected; he then steps up to the
	// ring and turns his view onto it, dragging a finger on the right of the screen
	TutorialManager ToTheRing()
	{
		TutorialManager tutorial = StartTutorial(4);
		Message(0);
		Done(1);
		Message(2);
		Done(3);
		Message(4);
		Frames(31);
		Walk(() => StepIndex > 5);
		Assert.InRange(Vector3.Distance(player.pos, new Vector3(70.5f, 34.5f, 76.5f)), 0f, 2.5f);
		Done(6);
		Select(250, 7);
		Assert.All(ring, hole => Assert.Equal(BlockType.HintPortalBase, world.map.GetBlockType(hole.x, hole.y, hole.z)));
		Walk(() => player.pos.z > 77.3f);
		Touch(2, 700f, 400f, TouchPhase.Began);
		for (int i = 1; i <= 3; i++)
		{
			Touch(2, 700f - 50f * i, 400f - 100f * i, TouchPhase.Moved);
		}
		Touch(2, 550f, 100f, TouchPhase.Ended);
		Input.SetTouches();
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
		Done(8);
		Assert.All(ring, hole => Assert.Equal(BlockType.PortalBase, world.map.GetBlockType(hole.x, hole.y, hole.z)));
		// the core goes into the centre: he taps the inner face of the far stone, over the near one
		Select(248, 9);
		Tap(70.5f, 33.9f, 80.99f);
		Done(10);
		PortalInfo built = world.portalController.GetPortalList(PortalType.Main)[1];
		Assert.Equal((new Vector3i(70, 33, 80), false), (built.key, built.isActive));
		Message(11);
		Done(12);

		// he taps his portal and activates it with his amethyst, chooses the old portal and goes
		Tap(70.5f, 33.9f, 80.5f);
		Done(13);
		Assert.True(Panel.gameObject.activeSelf);
		Message(14);
		Click(Panel.imgPortalState);
		Done(15);
		Assert.True(built.isActive);
		Assert.Equal(0, world.itemPackage.GetItemCount(Item.amethystOre.id));
		Assert.Equal("Portal 1", Panel.GetFirstPortalEntry().portalName.text);
		Click(Panel.GetFirstPortalEntry());
		Done(16);
		Click(Panel.imgPortalEnter);
		Done(17);
		Assert.InRange(Vector3.Distance(player.pos, new Vector3(55f, 34f, 49f)), 0f, 2.5f);
		Assert.False(Panel.gameObject.activeSelf);

		// shown around, he taps the old portal under his feet and its dungeons' tab
		for (int step = 18; step <= 20; step++)
		{
			Done(step);
		}
		Message(21);
		Done(22);
		Tap(55.5f, 33.9f, 49.5f);
		Done(23);
		Click(Panel.btDungeonTab);
		Done(24);
		Assert.Equal("Werewolf Den", Panel.GetFirstPortalEntry().portalName.text);
		Frames(31);
		TapSky();
		Until(() => tutorial.quitMenu.activeSelf);
		Assert.True(tutorial.unlockPortal && Panel.portalList.enabled);
		Assert.False(player.forbidPortal);

		UICamera.Notify(tutorial.quitMenu.GetComponentsInChildren<UIButton>().First(button => button.name == "BtNext").gameObject, "OnClick", null);
		RunUntil(() => World.instance != null && World.instance != world && World.instance.isLoaded, 1000);
		Assert.Equal((5, true), (GlobalData.worldID, World.instance.isTutorial));
	}

	[Fact]
	public void TheRingTakesOnlyPortalStonesInItsHolesADugStoneIsMarkedAgainAndTheStepWaitsForAllEight()
	{
		ToTheRing();
		BlockType At(Vector3i c) => world.map.GetBlockType(c.x, c.y, c.z);
		// a stone beside the ring is refused; seven holes filled are not enough
		Tap(new Vector3i(68, 33, 80));
		Assert.Equal(BlockType.Air, At(new Vector3i(68, 33, 80)));
		Assert.Equal(8, world.itemPackage.GetItemCount(250));
		foreach (Vector3i hole in ring.Take(7))
		{
			Tap(hole);
		}
		Frames(5);
		Assert.Equal(8, StepIndex);
		// the core does not go into a stone's hole
		Press(248);
		Tap(ring[7]);
		Assert.Equal(BlockType.HintPortalBase, At(ring[7]));
		// a stone dug out of its hole marks it again, and the last stone leaves that hole open
		Press(250);
		world.blockRemover.DigBlockAt(ring[5]);
		Assert.Equal(BlockType.HintPortalBase, At(ring[5]));
		Tap(ring[7]);
		Assert.Equal(BlockType.PortalBase, At(ring[7]));
		Frames(5);
		Assert.Equal(8, StepIndex);
	}
}
