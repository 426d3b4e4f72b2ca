/*
 * Prepares the building tutorial: resets the same panels and input flags as the basic initializer,
 * then queues steps that show the pickaxe, collect 8 stone, walk to a spot, show holes, select
 * stone and fill four hole cells. It also walls off the plane z 64 with AirWall blocks and places
 * three forbid planes, whose list is stored on TutorialManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialBuildInitializor : ITutorialInitializor {
	public TutorialBuildInitializor ()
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
		MonoInstance<GameSceneController>.instance.uiPlaying.gameObject.active = true;
		MonoInstance<GameSceneController>.instance.uiPlaying.btPause.gameObject.active = true;
        MonoInstance<GameSceneController>.instance.uiPlaying.InitialItemPackage();


		MonoInstance<TutorialManager>.instance.inputHandler.isRotatable = false;
		MonoInstance<TutorialManager>.instance.inputHandler.isMovable = false;
		MonoInstance<TutorialManager>.instance.inputHandler.isInteractable = false;
        List<Tutorial> tl = new List<Tutorial>();
        tl.Add(new TutorialShowPickaxe());
        tl.Add(new TutorialStoneCollect(8));
        tl.Add(new TutorialShowTarget(new UnityEngine.Vector3(60.5f, 34.5f, 47.5f)));
        tl.Add(new TutorialMoveToTarget(new UnityEngine.Vector3(60.5f, 34.5f, 47.5f)));
        tl.Add(new TutorialShowTarget(new UnityEngine.Vector3(64.5f, 34.5f, 48.5f)));
        tl.Add(new TutorialShowHoles());
        
		tl.Add(new TutorialSelectItem(GlobalStringManager.dict["tutorial_select_stone"], Block.stone.blockID));
        // These cells go to TutorialCompleteBuilding, which marks them as HintStone: three are
        // stacked at x 64, z 48 from y 33 to 35, and the fourth is at y 33, z 47.
        List<Vector3i> holesPositionList = new List<Vector3i>();
		holesPositionList.Add(new Vector3i(64, 33, 48));
		holesPositionList.Add(new Vector3i(64, 34, 48));
		holesPositionList.Add(new Vector3i(64, 35, 48));
		holesPositionList.Add(new Vector3i(64, 33, 47));

        tl.Add(new TutorialCompleteBuilding(holesPositionList));
		
		MonoInstance<TutorialManager>.instance.tutorialList = tl;

        // Every cell from x 46 to 91 and y 33 to 120 on z 64 becomes AirWall: 46 by 88 cells, 4048
        // in all.
        for (int x = 46; x <= 91; x++) {
            for (int y = 33; y <= 120; y++) {
                MonoInstance<World>.instance.map.SetBlockType(x, y, 64, BlockType.AirWall);
            }
        }

        List<GameObject> forbidPlaneList = new List<GameObject>();
        for (int i = 0; i < 3; i++) {
            // Three planes at height 36 and z 64, with x at 54, 63.5 and 73.
            forbidPlaneList.Add(Object.Instantiate(MonoInstance<TutorialManager>.instance.forbidPlanePrefab, new Vector3(54+i*9.5f, 36f, 64), Quaternion.identity) as GameObject);
        }
        MonoInstance<TutorialManager>.instance.forbidPlaneList = forbidPlaneList;
	}

    public void OnQuit() {
    }
}
