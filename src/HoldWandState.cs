/*
 * Wand variant. A tap first lets a hit block consume it or mounts a tamed animal. Otherwise,
 * whether or not the ray hit anything, it fires a magic projectile, unless the hit animation is
 * still playing.
 */
using UnityEngine;

public class HoldWandState : HoldToolWeaponState
{

    public HoldWandState()
    {
    }

    public override void OnInputClick(Vector2 touchPos)
    {
        // Sampled before OnHit can start a new hit animation, so a tap during the previous swing
        // fires nothing.
        bool isPlaying = handHolder.animationController.IsHitAnimationPlaying();        

        Ray ray = Camera.mainCamera.ScreenPointToRay(touchPos);
        PhysicsHelper.RayHitInfo info;
        if (PhysicsHelper.RayCast(ray, out info, rayCastDistance, rayCastEntityDistance))
        {
            if (info.blockEntityUnion.IsBlock())
            {
                if (Block.blocks[info.blockEntityUnion.id].OnHit(info.hitAABB))
                    return;
            }
            else
            {
                EntityLiving entity = info.blockEntityUnion.entity as EntityLiving;
                if (entity != null && entity.isTamed)
                {
                    player.Mount(info.blockEntityUnion.entity as EntityLiving);
                    return;
                }
            }
        }

        if (!isPlaying)
        {
            handHolder.OnHit();
            OnShootMagic();
        }
    }

    private void OnShootMagic()
    {
        // The spawn point is advanced by one frame of player movement. The projectile has speed
        // 20, takes its damage from toolProperty, and collides with the Animal layer.
        ProjectileFactory.instance.Create(ProjectileType.WandMagic, handHolder.arrowSpawnPos.position + player.velocity * Time.deltaTime, handHolder.arrowSpawnPos.rotation, Camera.main.transform.rotation, 20f, toolProperty.damage, Entity.CollideLayer.Animal, player.pos);
        player.OnActionComplete(PlayerAction.Attack, 1);
    }
}
