/*
 * Prepares the portal tutorial. After the shared UI reset and input lock, it writes air-wall
 * blocks into the world map, spawns three forbid-plane objects, and builds a step list assigned to
 * TutorialManager.tutorialList. The steps introduce a dungeon portal and have the player build a
 * portal from eight base blocks around a core, then open and activate it. The player then travels
 * to the dungeon side, opens the dungeon and unlocks the portal. The core cell (70, 33, 80) is
 * exactly the cell left out of blockList. OnQuit clears the player's forbidPortal flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialPortalInitializor : ITutorialInitializor {

	public TutorialPortalInitializor() {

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
		

		// Loops x 69..71 and z 79..81 at y 33, skipping (70, 80). Of the 9 cells, 8 are listed,
		// forming the ring around the core cell that TutorialPortalCoreComplete receives below.
		List<Vector3i> blockList = new List<Vector3i>();
		for (int x = 69; x < 72; x++) {

			for (int z = 79; z < 82; z++) {

				if (x == 70 && z == 80) {
					continue;
				}
				blockList.Add (new Vector3i (x, 33, z));
			}
		}

		// add air-wall in portal area
		for (int x = 41; x <= 62; x++) {
			
			for (int y = 33; y <= 120; y++) {
				
				MonoInstance<World>.instance.map.SetBlockType(x, y, 58, BlockType.AirWall);
			}
		}

		for (int x = 76; x <= 89; x++) {
			
			for (int y = 33; y <= 120; y++) {
				
				MonoInstance<World>.instance.map.SetBlockType(x, y, 58, BlockType.AirWall);
			}
		}

		// add special air plane to create shake effect
		Object.Instantiate(MonoInstance<TutorialManager>.instance.forbidPlanePrefab, new Vector3(82.5f, 36f, 58f), Quaternion.identity);
		Object.Instantiate(MonoInstance<TutorialManager>.instance.forbidPlanePrefab, new Vector3(47.5f, 36f, 58f), Quaternion.identity);
		Object.Instantiate(MonoInstance<TutorialManager>.instance.forbidPlanePrefab, new Vector3(54.5f, 36f, 58f), Quaternion.identity);

		List<Tutorial> tutorialList = new List<Tutorial>();

		tutorialList.Add(new TutorialShowMessage(GlobalStringManager.dict["tutorial_portal_introduction"]));

		// show dungeon portal
		tutorialList.Add(new TutorialShowTarget(new Vector3(55.5f, 34.5f, 49.5f)));
		tutorialList.Add(new TutorialShowMessage(GlobalStringManager.dict["tutorial_show_portal"]));

		// build portal
		tutorialList.Add(new TutorialShowTarget(new Vector3(70.5f, 34.5f, 76.5f)));
		tutorialList.Add(new TutorialShowMessage(GlobalStringManager.dict["tutorial_build_portal"]));
		tutorialList.Add(new TutorialMoveToTarget(new Vector3(70.5f, 34.5f, 76.5f)));
		tutorialList.Add(new TutorialShowTarget(new Vector3(70.5f, 33.5f, 80.5f)));
		tutorialList.Add(new TutorialSelectItem(GlobalStringManager.dict["tutorial_select_portal"], Block.portalBase.blockID));
		tutorialList.Add(new TutorialPortalComplete(blockList));
		tutorialList.Add(new TutorialSelectItem(GlobalStringManager.dict["tutorial_select_portal_core"], Block.portal.blockID));
		tutorialList.Add(new TutorialPortalCoreComplete(new Vector3i (70, 33, 80)));
		
		// active portal
		tutorialList.Add(new TutorialShowMessage(GlobalStringManager.dict["tutorial_portal_attention"]));
		tutorialList.Add(new TutorialShowTarget(new Vector3(70.5f, 34f, 80.5f)));
		tutorialList.Add(new TutorialOpenPortal(GlobalStringManager.dict["tutorial_open_portal"]));
		tutorialList.Add(new TutorialShowMessage(GlobalStringManager.dict["tutorial_message_portal_active"]));
		tutorialList.Add(new TutorialActivePortal(GlobalStringManager.dict["tutorial_portal_active"]));

		// portal at dungeon
		tutorialList.Add(new TutorialPortalSelect(GlobalStringManager.dict["tutorial_portal_select_target"]));
		// After transport to (55, 34, 49), the markers point at two spots at z 54 and then back at
		// the built portal at (70.5, 34.5, 80.5).
		tutorialList.Add(new TutorialPortalTransport(GlobalStringManager.dict["tutorial_portal_transport"], new Vector3(55f, 34f, 49f)));
		tutorialList.Add(new TutorialShowTarget(new Vector3(72f, 34.5f, 54f)));
		tutorialList.Add(new TutorialShowTarget(new Vector3(39f, 34.5f, 54f)));
		tutorialList.Add(new TutorialShowTarget(new Vector3(70.5f, 34.5f, 80.5f)));
		tutorialList.Add(new TutorialShowMessage(GlobalStringManager.dict["tutorial_message_old_portal"]));

		// show dungeon
		tutorialList.Add(new TutorialShowTarget(new Vector3(55.5f, 34f, 49.5f)));
		// OpenPortal is used a second time, now at the dungeon portal marked just before.
		tutorialList.Add(new TutorialOpenPortal(GlobalStringManager.dict["tutorial_open_portal_again"]));
		tutorialList.Add(new TutorialOpenDungeon(GlobalStringManager.dict["tutorial_open_dungeon"]));
		tutorialList.Add(new TutorialShowMessage(GlobalStringManager.dict["tutorial_message_dungeon"], UIMessage.MessageSize.Medium, UIMessage.MessagePosition.Center));
		tutorialList.Add(new TutorialUnlockPortal());

		MonoInstance<TutorialManager>.instance.tutorialList = tutorialList;
	}

	public void OnQuit() {
		MonoInstance<World>.instance.player.forbidPortal = false;
	}
}
