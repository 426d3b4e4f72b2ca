/*
 * A behaviour-tree leaf: _DoEvaluate chooses it for a dark monster by day that is already away
 * from the player or stands at or above the map's height for its column, and _DoExecute steers it
 * straight from the player at double speed, turning it gradually, until it is away and is recycled
 * once; after that the node idles.
 */
using UnityEngine;
using BehaviorTree;

// By day a night monster out in the sun runs away from the player, and once it is far enough
// (EntityLiving.IsAwayFromPlayer) it is gone. Not in the tutorial, whose clock stands at sunrise.
public class AnimalBehavior_EscapeForSunLight : BevNodeTerminal
{
    private const float RUN_SPEED_RATIO = 2f;

    private bool recycled;

    public AnimalBehavior_EscapeForSunLight(BevNode _o_ParentNode)
        : base(_o_ParentNode)
    {
    }

    protected override void _DoEnter(object _o_Input)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return;
        // Reset on each entry so that a later entry can recycle the entity again.
        recycled = false;
        agent.entity.animationController.PlayAnimRun();
        agent.curState = "EscapeForSunLight";
    }

    protected override BevRunningStatus _DoExecute(object _o_Input, object _o_Output)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return BevRunningStatus.k_BRS_Finish;
        var thisEntity = agent.entity;

        // Once recycled, the node only reports Executing and leaves the entity alone, so Recycle
        // runs once per entry.
        if (recycled)
            return BevRunningStatus.k_BRS_Executing;
        if (thisEntity.IsAwayFromPlayer())
        {
            recycled = true;
            thisEntity.Recycle(true);
            return BevRunningStatus.k_BRS_Executing;
        }

        Vector3 direction = thisEntity.pos - agent.entityPlayer.pos;
        direction.y = 0;
        direction.Normalize();
        // Only x and z are set, leaving velocity.y as it is; with moveSpeed 3 the entity flees at
        // 6 units per second.
        thisEntity.velocity.x = direction.x * thisEntity.moveSpeed * RUN_SPEED_RATIO;
        thisEntity.velocity.z = direction.z * thisEntity.moveSpeed * RUN_SPEED_RATIO;
        // The turn covers deltaTime * rotateSpeed of the remaining angle each frame: 0.02 * 5
        // moves it a tenth of the way.
        thisEntity.transform.rotation = Quaternion.Lerp(thisEntity.transform.rotation, Quaternion.LookRotation(direction), agent.deltaTime * thisEntity.rotateSpeed);
        return BevRunningStatus.k_BRS_Executing;
    }

    protected override bool _DoEvaluate(object _o_Input)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return false;
        var thisEntity = agent.entity;
        // Night, the tutorial or a non-dark monster rules the node out before any position check.
        if (!thisEntity.isDarkMonster || MonoInstance<World>.instance.isTutorial || MonoInstance<DayNightCycleController>.instance.IsAtNight())
            return false;
        if (thisEntity.IsAwayFromPlayer())
            return true;
        // Adds centerAxis on x and z so the position indexes the map that GetHeight reads.
        Vector3i posi = thisEntity.pos;
        posi.x += MonoInstance<World>.instance.centerAxis.x;
        posi.z += MonoInstance<World>.instance.centerAxis.z;
        return posi.y >= MonoInstance<World>.instance.map.GetHeight(posi.x, posi.z);
    }
}
