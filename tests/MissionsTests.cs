using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MissionsTests : GameRun
{
	static GameSceneController Scene => GameSceneController.instance;

	static void Click(Component button)
	{
		UICamera.Notify(button.gameObject, "OnClick", null);
		Step();
	}

	static void PressEscape()
	{
		Input.SetKey(KeyCode.Escape, true);
		Step();
		Input.SetKey(KeyCode.Escape, false);
		Step();
	}

	static UIButton Button(Component panel, string name) => panel.GetComponentsInChildren<UIButton>(true).First(button => button.name == name);

	static Mission Active(int index) => MissionController.instance.ActivedMission[index].mission;

	[Fact]
	public void CollectingTheFirstMissionsSticksCompletesItAndItsRewardIsClaimedInThePauseMenu()
	{
		World world = StartWorld(new HostOptions { worldID = 0 });
		Step();
		Mission first = Active(0);
		Assert.Equal("Collect 4 wood sticks", Scene.uiMessage.txtNotice.text);

		world.itemPackage.AddItem(258, 4 - world.itemPackage.GetItemCount(258));
		Step();
		Assert.True(first.IsCompleted);
		Assert.Equal("Collect 4 wood sticks is completed", Scene.uiMessage.txtNotice.text);
		Assert.True(Scene.uiMessage.imgCompleted.enabled);
		Assert.True(Scene.uiPlaying.imgMissionHint.enabled);

		int coins = GlobalData.coins;
		Click(Scene.uiPlaying.btPause);
		UIQuestEntry entry = Scene.uiPause.questEntrys[0];
		Assert.Equal("Collect 4 wood sticks", entry.description.text);
		Click(entry.btComfirm.transform);
		Assert.Equal(coins + 50, GlobalData.coins);
		Assert.Equal(new[] { "Bake 2 loaves of bread", "Defeat 3 wolves", "Activate 1 portal" },
			MissionController.instance.ActivedMission.Select(node => node.mission.GetDescription()));
		Assert.Equal("Defeat 3 wolves", Scene.uiPause.questEntrys[1].description.text);

		Click(Button(Scene.uiPause, "BtBackToTitle"));
		Host.Run(-1);
		StartWorld(new HostOptions { worldID = 0 });
		Step();
		Assert.Equal(3, MissionController.instance.ActivedMission.Count);
		Assert.True(MissionController.instance.GetMissionData().GetNode(0).mission.IsFinished);
	}
}
