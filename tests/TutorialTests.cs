/*
 * Skips tutorial four by sending OnClick to its skip button, waits for the interlude to load world
 * 5 with TutorialShowMount as its first tutorial, then skips that one and expects a quit request
 * with the main scene loaded.
 */
using UnityEngine;
using Xunit;

//What all tutorials share: the skip button and the end menu's way out
public class TutorialTests : GameRun
{
	[Fact]
	public void SkippingGoesThroughTheInterludeToTheNextTutorialAndAfterTheLastBackToTheTitle()
	{
		TutorialManager tutorial = StartTutorial(4);
		Assert.True(tutorial.btSkip.activeSelf);

		UICamera.Notify(tutorial.btSkip, "OnClick", null);
		Assert.Equal("interlude", Application.loadedLevelName);
		// StepIndex >= 0 means the new tutorial has begun its steps.
		RunUntil(() => World.instance != null && World.instance.isLoaded && StepIndex >= 0, 300);
		Assert.Equal(5, GlobalData.worldID);
		Assert.IsType<TutorialShowMount>(TutorialManager.instance.tutorialList[0]);

		UICamera.Notify(TutorialManager.instance.btSkip, "OnClick", null);
		Host.Run(300);
		// skipping the last tutorial ends at the title instead of another interlude.
		Assert.True(EngineLoop.quitRequested);
		Assert.Equal("main", Application.loadedLevelName);
	}
}
