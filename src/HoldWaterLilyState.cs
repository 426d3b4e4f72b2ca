/*
 * Handles taps while the player holds a water lily. A block hit that the block does not consume
 * places a block at the hit point. An entity hit mounts a tamed animal or damages any other
 * entity.
 */
using UnityEngine;

public class HoldWaterLilyState : HandState
{
    public HoldWaterLilyState()
    {
    }

    public override void OnInputClick(Vector2 touchPos)
    {
        handHolder.OnHit();
        Ray ray = Camera.mainCamera.ScreenPointToRay(touchPos);
        PhysicsHelper.RayHitInfo info;
        if (PhysicsHelper.RayCast(ray, out info, rayCastDistance, rayCastEntityDistance, false, false))
        {
            if (info.blockEntityUnion.IsBlock())
            {
                if (!Block.blocks[info.blockEntityUnion.id].OnHit(info.hitAABB))
                {
                    // The 0.01 step along the ray moves the position off the exact hit face before
                    // it is given to AddBlockAt.
                    MonoInstance<World>.instance.AddBlockAt(info.point + ray.direction.normalized * 0.01f);
                }
            }
            else
            {
                // check, is animal tame?
                EntityLiving entity = info.blockEntityUnion.entity as EntityLiving;

                if(entity != null && entity.isTamed)
                {
                    player.Mount(info.blockEntityUnion.entity as EntityLiving);
                    return;
                }

                info.blockEntityUnion.entity.OnDamage(DamageType.Entity, player.GetDamage());
                player.OnActionComplete(PlayerAction.Attack, 1);
            }
        }
    }
}
