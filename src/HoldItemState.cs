/*
 * Handles taps while the player holds a generic item. The touch point is ray cast into the world,
 * and a block hit is passed to the block. Holding one of the four indicator items also places a
 * landmark at the hit's x/z, except in a boss stage. On an entity, a tamed animal is mounted, an
 * empty bottle on a cow fills with milk at most once per game day, and anything else is attacked.
 */
using System;
using UnityEngine;

public class HoldItemState : HandState {

    public HoldItemState()
    {   
    }

    public override void OnInputClick(Vector2 touchPos)
    {
        handHolder.OnHit();
        Ray ray = Camera.mainCamera.ScreenPointToRay(touchPos);
        PhysicsHelper.RayHitInfo info;
        if (PhysicsHelper.RayCast(ray, out info, rayCastDistance, rayCastEntityDistance)) {
            if (info.blockEntityUnion.IsBlock()) {
                Block.blocks[info.blockEntityUnion.id].OnHit(info.hitAABB);

                // Indicators are placed only on blocks; the block still receives OnHit first.
                if (handHolder.currentHoldItemId == Item.indicator.id ||
                    handHolder.currentHoldItemId == Item.indicatorRed.id ||
                    handHolder.currentHoldItemId == Item.indicatorYellow.id ||
                    handHolder.currentHoldItemId == Item.indicatorBlue.id)
                {
                    if(MonoInstance<World>.instance.isInBossStage)
                    {
                        GameSceneController.instance.uiMessage.ShowErrorMessage(GlobalStringManager.dict["error_landmark"]);                        
                    }
                    else
                    {
                        // The id's offset from Item.indicator.id is cast to IndicatorManager.Type,
                        // so the indicator ids and Type values must be in the same order; an id
                        // one above indicator becomes Type value 1.
                        IndicatorManager.instance.Register((IndicatorManager.Type) (handHolder.currentHoldItemId - Item.indicator.id), new Vector2(info.point.x, info.point.z));
                        handHolder.RemoveCurrentHoldItem();    
                    }                    
                }
            } else {
                // check, is animal tame?
                EntityLiving entity = info.blockEntityUnion.entity as EntityLiving;

                if(entity != null && entity.isTamed)
                {
                    player.Mount(info.blockEntityUnion.entity as EntityLiving);
                    return;
                }

                int currentItemID = World.instance.handHolder.currentHoldItemId;
                // An empty bottle on anything but a cow does nothing, so it never attacks.
                if(currentItemID == Item.emptyBottle.id)
                {
                    if (entity != null && entity.animalType == AnimalType.cow)
                    {
                        // can get from now?
                        if(MonoInstance<World>.instance.timeTicks - entity.lastTimeTick < MonoInstance<DayNightCycleController>.instance.totalTicksPerDay) {
                            MonoInstance<GameSceneController>.instance.uiMessage.ShowErrorMessage(GlobalStringManager.dict["error_cow_not_ready"]);
                            return;
                        }

                        World.instance.handHolder.ChangeCurrentHoldItem(Item.milkBottle.id);
                        // The tick is recorded only after a successful milking, so a refused
                        // attempt does not restart the wait.
                        entity.lastTimeTick = MonoInstance<World>.instance.timeTicks;
                        // Milking is reported to the player as an Attack action.
                        player.OnActionComplete(PlayerAction.Attack, 1);
                    }
                }
                else
                {
                    info.blockEntityUnion.entity.OnDamage(DamageType.Entity, player.GetDamage());
                    player.OnActionComplete(PlayerAction.Attack, 1);
                }
            }
        }
    }
}
