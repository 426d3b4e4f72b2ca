/*
 * Prepares the basic tutorial: closes the package, converter, shop, chest and portal panels, hides
 * the playing panel but keeps its game object and pause button active, disables rotation, movement
 * and interaction, and hands TutorialManager an ordered list of steps. The steps run from rotating
 * the camera and walking, through digging and collecting wood and crafting planks and a crafting
 * table, to placing that table. OnQuit does nothing.
 */
using System.Collections.Generic;

public class TutorialBasicInitializor : ITutorialInitializor {
	public TutorialBasicInitializor ()
	{
	}

	public void Initialize ()
	{
        MonoInstance<GameSceneController>.instance.uiPackage.Hide();
        MonoInstance<GameSceneController>.instance.uiConverter.Hide();
        MonoInstance<GameSceneController>.instance.uiShop.Hide();
        MonoInstance<GameSceneController>.instance.uiChest.Hide();
        MonoInstance<GameSceneController>.instance.uiPortal.Hide();
		MonoInstance<GameSceneController>.instance.uiPlaying.Hide();
		// Hide runs first and the game object and pause button are then reactivated, so both are
		// active afterwards whatever Hide changed.
		MonoInstance<GameSceneController>.instance.uiPlaying.gameObject.active = true;
		MonoInstance<GameSceneController>.instance.uiPlaying.btPause.gameObject.active = true;
        MonoInstance<GameSceneController>.instance.uiPlaying.InitialItemPackage();


		// All three input flags start false; steps such as TutorialCollect and TutorialDigging
		// switch them on when needed.
		MonoInstance<TutorialManager>.instance.inputHandler.isRotatable = false;
		MonoInstance<TutorialManager>.instance.inputHandler.isMovable = false;
		MonoInstance<TutorialManager>.instance.inputHandler.isInteractable = false;

		// List order is the play order; each description is read from GlobalStringManager.dict, so
		// every key used below must be present there.
		List<Tutorial> tl = new List<Tutorial>();
		tl.Add(new TutorialRotateCamera(120f));
		tl.Add(new TutorialMove(4f));
		
		// This target is shown and then walked to; the next two lie 2 units lower along x, and
		// then also 1 unit lower in y.
		tl.Add(new TutorialShowTarget(new UnityEngine.Vector3(70.5f, 34.5f, 62.5f)));
		tl.Add(new TutorialMoveToTarget(new UnityEngine.Vector3(70.5f, 34.5f, 62.5f)));
		tl.Add(new TutorialShowTarget(new UnityEngine.Vector3(68.5f, 34.5f, 62.5f)));
        tl.Add(new TutorialAutoDigging(GlobalStringManager.dict["tutorial_auto_digging_wood"],BlockType.Wood));
		tl.Add(new TutorialShowTarget(new UnityEngine.Vector3(68.5f, 33.5f, 62.5f)));
        tl.Add(new TutorialDigging(GlobalStringManager.dict["tutorial_digging_wood"], BlockType.Wood));
        // Collecting needs 2 wood in the package; the crafting steps below need 4 planks and then
        // 1 crafting table.
        tl.Add(new TutorialCollect(GlobalStringManager.dict["tutorial_collect_wood"], Block.wood.blockID, 2));

		tl.Add(new TutorialOpenPackage(GlobalStringManager.dict["tutorial_open_package"]));
		tl.Add(new TutorialOpenCraft());
        tl.Add(new TutorialSelectCraft(GlobalStringManager.dict["tutorial_craft_select_woodplank"], Block.woodPlank.blockID));
        tl.Add(new TutorialCraft(GlobalStringManager.dict["tutorial_craft_woodplank"], Block.woodPlank.blockID, 4));
        
		tl.Add(new TutorialSelectCraft(GlobalStringManager.dict["tutorial_craft_select_crafttable"], Block.craftingTable.blockID));
        tl.Add(new TutorialCraft(GlobalStringManager.dict["tutorial_craft_crafttable"], Block.craftingTable.blockID, 1));
        // Passes Medium explicitly; TutorialClosePackage otherwise uses Small.
        tl.Add(new TutorialClosePackage(GlobalStringManager.dict["tutorial_close_craft"],UIMessage.MessageSize.Medium));
		tl.Add(new TutorialSelectItem(GlobalStringManager.dict["tutorial_select_crafttable"], Block.craftingTable.blockID));
		tl.Add(new TutorialPlaceBlock(GlobalStringManager.dict["tutorial_place_crafttable"], BlockType.CraftingTable));
		
		MonoInstance<TutorialManager>.instance.tutorialList = tl;
	}

    public void OnQuit() {
    }
}
