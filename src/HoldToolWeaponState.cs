/*
 * Handles taps while the player holds a tool or weapon, keeping the item's tool property for
 * damage and tool-type rules. On a block hit that the block does not consume itself, a hoe turns
 * grass or dirt into farmland. On an entity hit, a tamed animal is mounted, shears take wool from
 * a sheep at most once per game day, and other tools deal damage. A sword adds enchant damage and
 * fire or ice status. HoldWandState extends this class and reuses toolProperty.
 */
using UnityEngine;

public class HoldToolWeaponState : HandState
{
    /// <summary>
    /// Protected so HoldWandState can read the damage for its projectile.
    /// </summary>
    protected ItemToolProperty toolProperty;

    public HoldToolWeaponState()
    {
    }

    protected override void SetProperty(ItemCommonProperty itemProperty)
    {
        this.toolProperty = itemProperty as ItemToolProperty;
    }

    public override float GetAdditionDamage()
    {
        // Only swords add EnchantDamage: damage 5 with EnchantDamage 2 gives 7, and any other tool
        // type with damage 5 gives 5.
        if (toolProperty.toolType == ToolType.Sword)
        {
            return toolProperty.damage + player.skillManager.EnchantDamage;
        }

        return toolProperty.damage;
    }

    public override ItemToolProperty GetToolProperty()
    {
        return toolProperty;
    }

    public override void OnInputClick(Vector2 touchPos)
    {
        handHolder.OnHit();
        Ray ray = Camera.mainCamera.ScreenPointToRay(touchPos);
        PhysicsHelper.RayHitInfo info;
        if (PhysicsHelper.RayCast(ray, out info, rayCastDistance, rayCastEntityDistance)) {
            if (info.blockEntityUnion.IsBlock()) {
                // The hoe logic runs only when the block's OnHit returns false, so a block that
                // consumes the hit cannot be tilled.
                if(!Block.blocks[info.blockEntityUnion.id].OnHit(info.hitAABB))
                {
                    if (toolProperty.toolType == ToolType.Hoe)
                    {
                        if (info.blockEntityUnion.id == (int)BlockType.GrassLand || info.blockEntityUnion.id == (int)BlockType.Dirt)
                        {
                            // Stepping 0.01 along the ray puts the point just inside the struck
                            // block instead of exactly on its face.
                            MonoInstance<World>.instance.SetDirtToFarmland(info.point + ray.direction.normalized * 0.01f);
                            player.OnActionComplete(PlayerAction.Dig, 1);
                            if (MonoInstance<World>.instance.isTutorial)
                            {
                                MonoInstance<TutorialManager>.instance.IsPloughed = true;
                            }
                        }    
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

                // Shears never deal damage: a non-sheep target or a sheep on cooldown gets
                // nothing.
                if(toolProperty.toolType == ToolType.Shears)
                {
                    if(entity != null && entity.animalType == AnimalType.sheep)
                    {
                        // can get from now?
                        if (MonoInstance<World>.instance.timeTicks - entity.lastTimeTick < MonoInstance<DayNightCycleController>.instance.totalTicksPerDay)
                        {
                            MonoInstance<GameSceneController>.instance.uiMessage.ShowErrorMessage(GlobalStringManager.dict["error_sheep_not_ready"]);
                            return;
                        }
                        
                        // The wool drops as a fall object inside the sheep's bounds, and the
                        // sheep's tick is then recorded to start the one-day wait.
                        FallObjectController.instance.CreateFallObject(entity.aabb, Item.wool.id);
                        entity.lastTimeTick = MonoInstance<World>.instance.timeTicks;
                        player.OnActionComplete(PlayerAction.Attack, 1);
                    }
                }
                else
                {
                    // DamageType is combined with |, so a fire enchant sends Entity|Burning
                    // together with damageTick equal to EnchantLevel.
                    DamageType type = DamageType.Entity;
                    if(toolProperty.toolType == ToolType.Sword)
                    {
                        // Stays 0 when the sword has neither a fire nor an ice enchant.
                        int damageTick = 0;
                        if(player.skillManager.enchantType == EnchantType.Fire)
                        {
                            type |= DamageType.Burning;                            
                            damageTick = player.skillManager.EnchantLevel;
                        }
                        else if(player.skillManager.enchantType == EnchantType.Ice)
                        {
                            type |= DamageType.Frozen;
                            damageTick = player.skillManager.EnchantLevel;
                        }

                        info.blockEntityUnion.entity.OnDamage(type, player.GetDamage(), damageTick);
                    }

                    else
                        info.blockEntityUnion.entity.OnDamage(type, player.GetDamage());
                    player.OnActionComplete(PlayerAction.Attack, 1);
                }
            }
        }
    }
}
