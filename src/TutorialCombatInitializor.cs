/*
 * Prepares the combat tutorial. It resets the game UI to the playing screen with its pause button,
 * and locks rotation, movement, interaction and digging. It then builds a list of tutorial steps
 * and assigns it to TutorialManager.tutorialList. The steps take the player to a chest to move
 * planks and sticks into the package, then to a craft table to make a wooden sword, and then to an
 * enemy, where that sword is selected to attack. OnQuit does nothing, so nothing set up here is
 * undone by this class.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialCombatInitializor : ITutorialInitializor {

	public TutorialCombatInitializor() {

	}

	public void Initialize() {

		MonoInstance<GameSceneController>.instance.uiPackage.Hide();
		MonoInstance<GameSceneController>.instance.uiConverter.Hide();
		MonoInstance<GameSceneController>.instance.uiShop.Hide();
		MonoInstance<GameSceneController>.instance.uiChest.Hide();
		MonoInstance<GameSceneController>.instance.uiPortal.Hide();
		MonoInstance<GameSceneController>.instance.uiPlaying.Hide();
		// These flags are set after uiPlaying.Hide(), so they are the last state this method gives
		// the playing panel's object and its pause button.
		MonoInstance<GameSceneController>.instance.uiPlaying.gameObject.active = true;
		MonoInstance<GameSceneController>.instance.uiPlaying.btPause.gameObject.active = true;
		MonoInstance<GameSceneController>.instance.uiPlaying.InitialItemPackage();

		// set input
		MonoInstance<TutorialManager>.instance.inputHandler.isRotatable = false;
		MonoInstance<TutorialManager>.instance.inputHandler.isMovable = false;
		MonoInstance<TutorialManager>.instance.inputHandler.isInteractable = false;
		MonoInstance<TutorialManager>.instance.inputHandler.isDiggable = false;

		List<Tutorial> tutorialList = new List<Tutorial>();

		// move to focus
		tutorialList.Add(new TutorialShowTarget(new Vector3(75.5f, 33.5f, 65.5f)));
		tutorialList.Add(new TutorialMoveToTarget(new Vector3(75.5f, 34.5f, 65.5f)));
		tutorialList.Add(new TutorialShowTarget(new Vector3(75.5f, 33.5f, 64.5f)));

		// get items in chest
		tutorialList.Add(new TutorialOpenChest(GlobalStringManager.dict["tutorial_open_chest"]));
		// Each select step is followed by a swap with the same id, and the last argument is the
		// count: 4 planks, then 2 sticks.
		tutorialList.Add(new TutorialSelectItemInChest(GlobalStringManager.dict["tutorial_chest_select_woodplank"], Block.woodPlank.blockID));
		tutorialList.Add(new TutorialSwapItemToPackage(GlobalStringManager.dict["tutorial_chest_swap_woodplank"], Block.woodPlank.blockID, 4));
		tutorialList.Add(new TutorialSelectItemInChest(GlobalStringManager.dict["tutorial_chest_select_woodstick"], Item.woodStick.id));
		tutorialList.Add(new TutorialSwapItemToPackage(GlobalStringManager.dict["tutorial_chest_swap_woodstick"], Item.woodStick.id, 2));
		tutorialList.Add(new TutorialCloseChest());

		// make an item by crafting
		tutorialList.Add(new TutorialShowTarget(new Vector3(70.5f, 33.5f, 65.5f)));
		tutorialList.Add(new TutorialMoveToTarget(new Vector3(70.5f, 34.5f, 65.5f)));
		tutorialList.Add(new TutorialShowTarget(new Vector3(70.5f, 33.5f, 64.5f)));
		tutorialList.Add(new TutorialOpenCraftTable(GlobalStringManager.dict["tutorial_open_crafttable"]));
		tutorialList.Add(new TutorialSelectCraft(GlobalStringManager.dict["tutorial_craft_select_woodsword"], Item.woodSword.id));
		tutorialList.Add(new TutorialCraft(GlobalStringManager.dict["tutorial_craft_woodsworld"], Item.woodSword.id, 1));
		tutorialList.Add(new TutorialClosePackage(GlobalStringManager.dict["tutorial_close_package"], UIMessage.MessageSize.Small));

		// start combat
		tutorialList.Add(new TutorialShowTarget(new Vector3(58.5f, 33.5f, 70.5f)));
		tutorialList.Add(new TutorialMoveToTarget(new Vector3(58.5f, 33.5f, 70.5f)));
		tutorialList.Add(new TutorialShowTarget(new Vector3(54.5f, 33.5f, 70.5f)));
		tutorialList.Add(new TutorialShowEnemy(new Vector3(54.5f, 33f, 70.5f)));
		tutorialList.Add(new TutorialShowHealth());
		tutorialList.Add(new TutorialGetAttacked());
		tutorialList.Add(new TutorialLoseHealth());
		// The wooden sword selected here has the same id as the item made by the TutorialCraft
		// step above.
		tutorialList.Add(new TutorialSelectItem(GlobalStringManager.dict["tutorial_select_woodsword"], Item.woodSword.id));
		tutorialList.Add(new TutorialAttack());

		MonoInstance<TutorialManager>.instance.tutorialList = tutorialList;
	}

	public void OnQuit() {
		
	}
}
