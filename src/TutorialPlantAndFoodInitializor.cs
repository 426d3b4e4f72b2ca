/*
 * Prepares the farming and cooking tutorial with the shared UI reset, and locks rotation, movement
 * and interaction. The step list runs through collecting wheat seeds from grass, ploughing with a
 * wooden hoe, sowing and growing wheat, and harvesting ripe wheat. It then places an oven, bakes
 * bread with wood planks as fuel, and eats it. TutorialSetInputState steps between stages reapply
 * an eight-flag input state. The list is assigned to TutorialManager.tutorialList, and OnQuit does
 * nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialPlantAndFoodInitializor : ITutorialInitializor {

	public TutorialPlantAndFoodInitializor() {

	}
	
	public void Initialize() {

		MonoInstance<GameSceneController>.instance.uiPackage.Hide();
		MonoInstance<GameSceneController>.instance.uiConverter.Hide();
		MonoInstance<GameSceneController>.instance.uiShop.Hide();
		MonoInstance<GameSceneController>.instance.uiChest.Hide();
		MonoInstance<GameSceneController>.instance.uiPortal.Hide();
		MonoInstance<GameSceneController>.instance.uiPlaying.Hide();
		MonoInstance<GameSceneController>.instance.uiPlaying.gameObject.active = true;
		MonoInstance<GameSceneController>.instance.uiPlaying.btPause.gameObject.active = true;
		MonoInstance<GameSceneController>.instance.uiPlaying.InitialItemPackage();

		// set input
		MonoInstance<TutorialManager>.instance.inputHandler.isRotatable = false;
		MonoInstance<TutorialManager>.instance.inputHandler.isMovable = false;
		MonoInstance<TutorialManager>.instance.inputHandler.isInteractable = false;

		List<Tutorial> tutorialList = new List<Tutorial>();

		// collect wheat seeds
		tutorialList.Add(new TutorialShowTarget(new Vector3(69.5f, 33.5f, 74.5f)));
		tutorialList.Add(new TutorialDigging(GlobalStringManager.dict["tutorial_digging_grass"], BlockType.Grass));
		// The seed item is the wheat block id with a count of 6. The later harvest uses the
		// separate ripeWheat item with a count of 4.
		tutorialList.Add(new TutorialCollect(GlobalStringManager.dict["tutorial_collect_seed"], Block.wheat.blockID, 6));

		// ploughing soil
		tutorialList.Add(new TutorialSetInputState(false, false, false, false, false, false, false, false));
		tutorialList.Add(new TutorialSelectItem(GlobalStringManager.dict["tutorial_select_woodhoe"], Item.woodHoe.id));
		tutorialList.Add(new TutorialPlough(GlobalStringManager.dict["tutorial_plough"]));

		// grow wheat
		tutorialList.Add(new TutorialSetInputState(false, false, false, false, false, false, true, false));
		tutorialList.Add(new TutorialSelectItem(GlobalStringManager.dict["tutorial_select_seed"], Block.wheat.blockID));
		tutorialList.Add(new TutorialPlaceBlock(GlobalStringManager.dict["tutorial_sow"], BlockType.Wheat));
		tutorialList.Add(new TutorialWheatGrowth(GlobalStringManager.dict["tutorial_wheat_growth"]));

		// get wheat
		tutorialList.Add(new TutorialShowTargetWheat(Vector3.zero));
		tutorialList.Add(new TutorialDigging(GlobalStringManager.dict["tutorial_digging_wheat"], BlockType.Wheat));
		tutorialList.Add(new TutorialCollect(GlobalStringManager.dict["tutorial_collect_wheat"], Item.ripeWheat.id, 4));

		// build oven
		tutorialList.Add(new TutorialSetInputState(false, false, false, false, false, false, false, false));
		tutorialList.Add(new TutorialSelectItem(GlobalStringManager.dict["tutorial_select_oven"], Block.oven.blockID));
		tutorialList.Add(new TutorialPlaceBlock(GlobalStringManager.dict["tutorial_place_oven"], BlockType.Oven));

		// create bread
		tutorialList.Add(new TutorialShowTargetOven(Vector3.zero));
		tutorialList.Add(new TutorialOpenOven(GlobalStringManager.dict["tutorial_open_oven"]));
		// Bread is selected and then added with the same id. The fuel is the wood plank block, and
		// one bread is taken out after the wait.
		tutorialList.Add(new TutorialSelectInOven(GlobalStringManager.dict["tutorial_select_oven_bread"], Item.bread.id));
		tutorialList.Add(new TutorialAddMaterialInOven(GlobalStringManager.dict["tutorial_add_bread"], Item.bread.id));
		tutorialList.Add(new TutorialOpenFuelDialog(GlobalStringManager.dict["tutorial_open_fuel"]));
		tutorialList.Add(new TutorialSelectFuel(GlobalStringManager.dict["tutorial_select_fuel_woodplank"], Block.woodPlank.blockID));
		tutorialList.Add(new TutorialOvenWait(GlobalStringManager.dict["tutorial_oven_wait_bread"]));
		tutorialList.Add(new TutorialSelectConverterProduct(GlobalStringManager.dict["tutorial_oven_get_bread"], Item.bread.id, 1));
		tutorialList.Add(new TutorialCloseOven(GlobalStringManager.dict["tutorial_close_oven"]));

		// eat food 
		tutorialList.Add(new TutorialShowFoodLevel());
		tutorialList.Add(new TutorialSelectItem(GlobalStringManager.dict["tutorial_select_bread"], Item.bread.id));
		// The eat step uses the same bread id as the select step before it.
		tutorialList.Add(new TutorialEat(GlobalStringManager.dict["Tutorial_eat_bread"], Item.bread.id));

		MonoInstance<TutorialManager>.instance.tutorialList = tutorialList;
	}

	public void OnQuit() {

	}
}
