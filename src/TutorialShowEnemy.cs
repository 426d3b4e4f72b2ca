/*
 * Introduces an enemy. Enter shows a top message, records the start time and spawns a mummy at
 * spawnPosition facing the player. The mummy is stored in TutorialManager.entityEnemy, its actions
 * are stopped and its walk animation plays. CheckComplete waits one second, then finishes on a
 * touch or a left click. OnComplete only hides the message, leaving the enemy in the world.
 */
using UnityEngine;

public class TutorialShowEnemy : Tutorial
{
    private const float DURATION_TIME = 1;
    UITutorialMessageEntry messageEntry;
    private float startTime;
    private Vector3 spawnPosition;

    public TutorialShowEnemy(Vector3 position)
    {
        this.description = GlobalStringManager.dict["tutorial_show_enemy"];
        this.spawnPosition = position;
    }

    public override void Enter()
    {
        messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Small, UIMessage.MessagePosition.Top);
        startTime = MonoInstance<TimeManager>.instance.time;

        Quaternion rotation = Quaternion.LookRotation(MonoInstance<World>.instance.player.pos - spawnPosition);
        MonoInstance<TutorialManager>.instance.entityEnemy = MonoInstance<AnimalCreator>.instance.Create(new AnimalCreateRequest(AnimalType.mummy, spawnPosition, rotation, 1, -1));
        MonoInstance<TutorialManager>.instance.entityEnemy.StopAllAction(false);
        MonoInstance<TutorialManager>.instance.entityEnemy.animationController.PlayAnimWalk();
    }

    public override bool CheckComplete()
    {
        // For example, a tap 0.5 s after Enter is ignored; from 1 s on, any tap counts.
        if (MonoInstance<TimeManager>.instance.time - startTime < DURATION_TIME)
        {
            return false;
        }

        if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
        {
            return true;
        }

        return false;
    }

    public override void OnComplete()
    {
        messageEntry.ShowOver();
    }
}
