/*
 * Prepares the mount tutorial. It applies the same UI reset as the other tutorial setups, locks
 * rotation, movement and interaction, and assigns a step list to TutorialManager.tutorialList. The
 * first half has the player approach a mount, feed it the orange item, tame it, ride, move around
 * and dismount. The second half goes through the package's mount screen to raise favor by feeding
 * and then summon a mount. OnQuit resumes the action of TutorialManager.entitySummoned.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialMountInitializor : ITutorialInitializor {
	
	public TutorialMountInitializor() {
		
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

		// mount feed
		tutorialList.Add(new TutorialShowMount(12));
		tutorialList.Add(new TutorialShowMessage(GlobalStringManager.dict["tutorial_mount_target"]));
		tutorialList.Add(new TutorialMoveToMount(GlobalStringManager.dict["tutorial_mount_get_close"]));
		tutorialList.Add(new TutorialShowMount(12));
		tutorialList.Add(new TutorialSelectItem(GlobalStringManager.dict["tutorial_mount_select_apple"], Item.orange.id));
		tutorialList.Add(new TutorialFeed(GlobalStringManager.dict["tutorial_mount_feed"]));
		tutorialList.Add(new TutorialTame(GlobalStringManager.dict["tutorial_mount_tame"]));
		tutorialList.Add(new TutorialShowMessage(GlobalStringManager.dict["tutorial_mount_tame_over"]));
		tutorialList.Add(new TutorialMount(GlobalStringManager.dict["tutorial_mount_mount"]));
		tutorialList.Add(new TutorialMoveAround(GlobalStringManager.dict["tutorial_mount_move"], 30f));
		tutorialList.Add(new TutorialDismount(GlobalStringManager.dict["tutorial_mount_dismount"]));
		tutorialList.Add(new TutorialShowMessage(GlobalStringManager.dict["tutorial_message_mount_favor"]));

		// mount summon
		tutorialList.Add(new TutorialOpenPackage(GlobalStringManager.dict["tutorial_mount_open_package"]));
		// The numeric argument pairs up steps: 4 is used by the open and select steps here, and 7
		// by the later select-mount and select-summoning steps.
		tutorialList.Add(new TutorialOpenMount(GlobalStringManager.dict["tutorial_open_mount"], 4));
		tutorialList.Add(new TutorialSelectMount(GlobalStringManager.dict["tutorial_select_mount"], 4));
		tutorialList.Add(new TutorialSummoningFavor(GlobalStringManager.dict["tutorial_summoning_favor"]));
		tutorialList.Add(new TutorialShowMessage(GlobalStringManager.dict["tutorial_message_favor"], UIMessage.MessageSize.Medium, UIMessage.MessagePosition.Center));
		tutorialList.Add(new TutorialUIFeed(GlobalStringManager.dict["tutorial_ui_feed"]));
		tutorialList.Add(new TutorialSelectFeed(GlobalStringManager.dict["tutorial_select_feed"], Item.orange.id));
		tutorialList.Add(new TutorialFeedWait(GlobalStringManager.dict["tutorial_feed_digestion"]));
		tutorialList.Add(new TutorialSelectMount(GlobalStringManager.dict["tutorial_select_unicorn"], 7));
		tutorialList.Add(new TutorialSelectSummoning(GlobalStringManager.dict["tutorial_select_summoning"], 7));
		tutorialList.Add(new TutorialClosePackage(GlobalStringManager.dict["tutorial_close_package"], UIMessage.MessageSize.Small));
		tutorialList.Add(new TutorialSummon(GlobalStringManager.dict["tutorial_message_summoning"]));
		// Vector3.zero is passed here rather than a fixed coordinate, unlike the ShowTarget steps
		// in the other setups.
		tutorialList.Add(new TutorialShowSummoned(Vector3.zero));
		tutorialList.Add(new TutorialShowMessage(GlobalStringManager.dict["tutorial_mount_summoned"]));
		

		MonoInstance<TutorialManager>.instance.tutorialList = tutorialList;
	}
	
	public void OnQuit() {

		// entitySummoned must be non-null here, or this call throws a NullReferenceException.
		MonoInstance<TutorialManager>.instance.entitySummoned.ResumeAction();
	}
}
