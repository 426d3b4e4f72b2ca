using System.Linq;
using UnityEngine;
using Xunit;

public class PortalsTests : GameRun
{
	World world;
	GameSceneController ui;
	UIPortal panel;

	void Begin()
	{
		world = StartWorld(new HostOptions { worldID = 0 });
		ui = MonoInstance<GameSceneController>.instance;
		panel = ui.uiPortal;
	}

	// a click as NGUI delivers it, then a frame
	static void Click(Component widget)
	{
		UICamera.Notify(widget.gameObject, "OnClick", null);
		Step();
	}

	// a stone floor at y 112 (the air cleared above) with the player on it; returns the block on the floor two ahead of him
	Vector3i Site()
	{
		Vector3i c = world.centerAxis, at = new Vector3i(MathHelper.FastFloor(world.player.pos.x) + c.x, 112, MathHelper.FastFloor(world.player.pos.z) + c.z);
		for (int i = 0; i < 81 * 5; i++)
		{
			world.map.SetBlockType(at.x - 4 + i % 9, at.y + i / 81, at.z - 4 + i / 9 % 9, i < 81 ? BlockType.Stone : BlockType.Air);
		}
		world.player.Transport(new Vector3(at.x - c.x + 0.5f, at.y + 1, at.z - c.z + 0.5f));
		Frames(30);
		Ray ray = Camera.mainCamera.ScreenPointToRay(new Vector2(Screen.width / 2f, Screen.height / 2f));
		Vector3 p = ray.origin + ray.direction * 2f;
		return new Vector3i(MathHelper.FastFloor(p.x) + c.x, at.y + 1, MathHelper.FastFloor(p.z) + c.z);
	}

	// a portal built of its blocks on the floor, as the player places them: its eight bases, then its core (the portal's key)
	Vector3i Build(Vector3i core)
	{
		Vector3i c = world.centerAxis;
		for (int i = 0; i < 9; i++)
		{
			int x = core.x + (i == 8 ? 0 : i % 3 - 1 + (i == 4 ? 1 : 0)), z = core.z + (i == 8 ? 0 : i < 3 ? -1 : i < 5 ? 0 : 1);
			world.blockAdder.ChangeCurrentBlockType(i < 8 ? BlockType.PortalBase : BlockType.Portal);
			Assert.True(world.blockAdder.AddBlockAt(new Vector3(x - c.x + 0.5f, core.y - 0.01f - c.y, z - c.z + 0.5f)));
		}
		Step();
		return core;
	}

	// a tap on the screen where the block shows
	static void Tap(World world, Vector3i block)
	{
		Vector3i c = world.centerAxis;
		Vector3 at = Camera.mainCamera.WorldToScreenPoint(new Vector3(block.x - c.x + 0.5f, block.y - c.y + 0.9f, block.z - c.z + 0.5f));
		Input.SetMouse(at, true);
		Step();
		Input.SetMouse(at, false);
		Frames(2);
	}

	[Fact]
	public void APortalBuiltOfItsBlocksOpensItsPanelIsActivatedNamedAndTakesThePlayerToAnotherAndIsSavedWithTheWorld()
	{
		Begin();
		PortalController portals = world.portalController;
		world.itemPackage.AddItem(Item.amethystOre.id, 2);
		Vector3i home = Build(Site());
		Assert.Single(portals.GetPortalList(PortalType.Main));
		Assert.False(portals.GetPortalList(PortalType.Main)[0].isActive);

		Tap(world, home);
		Assert.True(panel.gameObject.activeSelf);
		Assert.False(panel.imgCrystal.enabled);
		Step();
		Click(panel.imgPortalState);
		Assert.True(portals.GetPortalList(PortalType.Main)[0].isActive);
		Assert.True(panel.imgCrystal.enabled);
		Assert.Equal(1, world.itemPackage.GetItemCount(Item.amethystOre.id));
		panel.inputField.value = "Home";
		panel.inputField.Submit();
		Assert.Equal("Home", portals.GetPortalList(PortalType.Main)[0].name.ToString());
		Click(panel.GetComponentsInChildren<UIButton>().First(button => button.name == "BtClose"));
		Assert.True(ui.uiPlaying.gameObject.activeSelf);

		// far away, a second portal takes him back home: the chunks there are read back with the portal in them
		world.TransportPlayer(new Vector3(home.x + 1000, 120, home.z));
		RunUntil(() => world.isLoaded);
		Vector3i away = Build(Site());
		Tap(world, away);
		Step();
		Click(panel.imgPortalState);
		Assert.Equal(0, world.itemPackage.GetItemCount(Item.amethystOre.id));
		UIPortalEntry entry = panel.GetFirstPortalEntry();
		Assert.Equal("Home", entry.portalName.text);
		Click(entry);
		Click(panel.imgPortalEnter);
		Assert.False(panel.gameObject.activeSelf);
		RunUntil(() => world.isLoaded);
		Vector3 at = world.player.pos + world.centerAxis;
		Assert.InRange(at.x, home.x - 0.5f, home.x + 1.5f);
		Assert.InRange(at.z, home.z - 0.5f, home.z + 1.5f);
		Assert.Equal(BlockType.Portal, world.map.GetBlockType(home.x, home.y, home.z));

		GameSceneController.instance.BackToTitle();
		Host.Run(-1);
		world = StartWorld(new HostOptions { worldID = 0 });
		Assert.Equal(new[] { "Home:True", "Portal 2:True" }, world.portalController.GetPortalList(PortalType.Main).ConvertAll(p => p.name + ":" + p.isActive));
		Assert.Equal(away, world.portalController.GetPortalList(PortalType.Main)[1].key);
	}
}
