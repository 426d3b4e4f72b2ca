using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class TutorialPlantAndFoodTests : GameRun
{
	readonly ITestOutputHelper log;
	public TutorialPlantAndFoodTests(ITestOutputHelper log) { this.log = log; }

	static void Press(int frames)
	{
		Touch(0, 400f, 240f, TouchPhase.Began);
		for (int i = 0; i < frames; i++)
		{
			Touch(0, 400f, 240f, TouchPhase.Stationary);
		}
		Touch(0, 400f, 240f, TouchPhase.Ended);
		Input.SetTouches();
	}

	void L(string what)
	{
		TutorialManager t = TutorialManager.instance;
		string s = string.Join(",", world.itemPackage.itemCountList.Select((c, i) => (c, i)).Where(p => p.c > 0).Select(p => p.i + ":" + p.c));
		log.WriteLine($"{what}: step {StepIndex} {(StepIndex < t.tutorialList.Count ? t.tutorialList[StepIndex].GetType().Name : "end")} pos {player.pos} rot {player.GetRotation().eulerAngles} cam {MonoInstance<CameraController>.instance.cameraHolder.eulerAngles} pkg {s}");
	}

	static void Click(Component widget)
	{
		UICamera.Notify(widget.gameObject, "OnClick", null);
		Step();
	}

	void Select(int id)
	{
		NewUIPlaying playing = MonoInstance<GameSceneController>.instance.uiPlaying;
		int slot = Enumerable.Range(0, 6).First(i => world.itemPackage.GetItemPackageEntry(i)?.id == id);
		UICamera.Notify(playing.itemEntrys[slot].gameObject, "OnPress", true);
		UICamera.Notify(playing.itemEntrys[slot].gameObject, "OnPress", false);
		Step();
	}

	[Fact]
	public void Explore()
	{
		TutorialManager t = StartTutorial(3);
		GameSceneController ui = GameSceneController.instance;
		L("start");
		RunUntil(() => StepIndex >= 1, 300);
		L("digging");
		Press(100);
		L("after press");
		Frames(30);
		Touch(0, 400f, 240f, TouchPhase.Began);
		Touch(0, 400f, 20f, TouchPhase.Moved);
		Touch(0, 400f, 20f, TouchPhase.Ended);
		Touch(0, 400f, 240f, TouchPhase.Began);
		Touch(0, 400f, 20f, TouchPhase.Moved);
		Touch(0, 400f, 20f, TouchPhase.Ended);
		Input.SetTouches();
		L("looked down");
		Touch(1, 100f, 100f, TouchPhase.Began);
		Touch(1, 100f, 160f, TouchPhase.Moved);
		for (int i = 0; i < 100 && StepIndex == 2; i++) Touch(1, 100f, 160f, TouchPhase.Stationary);
		Touch(1, 100f, 160f, TouchPhase.Ended);
		Input.SetTouches();
		L("walked");
		Frames(5);
		L("x");
		Select(263);
		L("hoe");
		Press(0);
		L("ploughed");
		Frames(5);
		Select(12);
		Press(0);
		L("sown");
		Frames(40);
		Press(0);
		RunUntil(() => StepIndex > 9, 300);
		L("grown");
		RunUntil(() => StepIndex > 10, 300);
		Press(100);
		L("harvested");
		Frames(30);
		L("harvest dropped");
		Touch(1, 100f, 100f, TouchPhase.Began);
		Touch(1, 100f, 160f, TouchPhase.Moved);
		for (int i = 0; i < 100 && StepIndex == 12; i++) Touch(1, 100f, 160f, TouchPhase.Stationary);
		Touch(1, 100f, 160f, TouchPhase.Ended);
		Input.SetTouches();
		L("collected");
		Frames(5);
		Select(241);
		Press(0);
		L("oven");
		RunUntil(() => StepIndex > 16, 300);
		Press(0);
		L("opened");
		Step();
		NewUIConverter panel = ui.uiConverter;
		Click(panel.GetCraftEntry(306).imgBt);
		L("sel");
		Click(panel.imgBtAdd);
		L("add");
		Click(panel.imgFuelButton);
		L("fuel");
		Click(panel.GetFuelEntry(33).imgBt);
		L("fuelsel " + t.IsFuelOK + " " + panel.itemConverter.energyItemId + " " + panel.itemConverter.energyCount+ " " + panel.isShowingDialogFuel);
		RunUntil(() => StepIndex > 22, 600);
		L("baked");
		Click(panel.uiQueueEntrys[0].imgBt);
		L("took");
		Click(panel.imgClose);
		L("closed");
		Frames(40);
		Press(0);
		L("food");
		Select(306);
		Press(40);
		L("eaten");
		RunUntil(() => t.quitMenu.activeSelf, 200);
		L("end " + t.quitMenu.activeSelf);
	}
}
