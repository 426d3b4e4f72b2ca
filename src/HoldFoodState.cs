/*
 * Handles taps and long presses while the player holds a food item. A tap casts a ray from the
 * touch point and hits a block, feeds an untamed ridable animal its feed item, mounts a tamed
 * animal, or attacks any other living entity. A long press on an eatable item starts the eat
 * animation and audio. Eating ends when the press is released or when Update sees the animation
 * past 90 percent. Only an end past that point, with the item still in the package, restores
 * hunger and consumes the item. isInEating links these calls and blocks interruption while it is
 * set.
 */
using UnityEngine;

public class HoldFoodState : HandState {

    /// <summary>
    /// Set only by OnStartEating and cleared only by OnStopEating; CanBeInterrupt reports false
    /// while it is true.
    /// </summary>
    private bool isInEating;
    ItemFoodProperty foodProperty;

    public HoldFoodState()
    {
        isInEating = false;
    }

    protected override void SetProperty(ItemCommonProperty itemProperty)
    {
        // foodProperty becomes null when the property is not an ItemFoodProperty; the touch-stay
        // handlers read isEatable without a null check, while OnStopEating does check.
        foodProperty = itemProperty as ItemFoodProperty;
    }

    public override bool CanBeInterrupt()
    {
        return !isInEating;
    }

    public override void InterruptCurrentAction()
    {
        if (isInEating)
            OnStopEating();
    }

    public override void Update()
    {
        if (isInEating)
        {
            // Normalized time runs from 0 to 1 over one play of the clip, so holding past 0.9
            // finishes eating without waiting for the release.
            float timeRate = handHolder.animationController.EatAnimationTime;
            if (timeRate > 0.9f)
                OnStopEating();
        }
    }

    public override void OnInputClick(Vector2 touchPos)
    {
        handHolder.OnHit();
        Ray ray = Camera.mainCamera.ScreenPointToRay(touchPos);
        PhysicsHelper.RayHitInfo info;
        if (PhysicsHelper.RayCast(ray, out info, rayCastDistance, rayCastEntityDistance, false, true)) {
            if (info.blockEntityUnion.IsBlock()) {
                Block.blocks[info.blockEntityUnion.id].OnHit(info.hitAABB);
            } else {
                EntityLiving entity = info.blockEntityUnion.entity as EntityLiving;
                
                // Hits on non-living entities do nothing.
                if (entity == null) return;
                
                // feeding handling
                if (entity.isRidable && !entity.isTamed)
                {
                    // A wrong item on an untamed ridable animal does nothing, not even an attack;
                    // the held item is consumed only when AddFavorability returns true.
                    if (handHolder.currentHoldItemId == entity.feedItemID)
                        if (entity.AddFavorability())
                            handHolder.RemoveCurrentHoldItem();
                }
                else if (entity.isTamed)
                {
                    // mount handling
                    player.Mount(info.blockEntityUnion.entity as EntityLiving);
                }
                else
                {
                    // attack monster
                    info.blockEntityUnion.entity.OnDamage(DamageType.Entity, player.GetDamage());
                    player.OnActionComplete(PlayerAction.Attack, 1);
                }
            }
        }
    }

    public override void OnInputTouchStayPre(Vector2 touchPos)
    {
    }

    public override void OnInputTouchStayStart(Vector2 touchPos)
    {
        // Non-eatable food falls back to the base HandState long-press behaviour.
        if (foodProperty.isEatable)
            OnStartEating();
        else
            base.OnInputTouchStayStart(touchPos);
    }

    public override void OnInputTouchStay(Vector2 touchPos)
    {
        if(!foodProperty.isEatable)
            base.OnInputTouchStay(touchPos);
    }

    public override void OnInputTouchStayEnd(Vector2 touchPos)
    {
        // If Update already ended the eat, OnStopEating returns at once, so this release does not
        // apply recovery a second time.
        if (foodProperty.isEatable)
            OnStopEating();

        base.OnInputTouchStayEnd(touchPos);
    }

    public void OnStartEating()
    {
        if (!foodProperty.isEatable) return;
        AudioManager.instance.PlayEatAudio();
        handHolder.animationController.PlayEatAnimation();
        isInEating = true;
    }

    public void OnStopEating()
    {
        // This guard makes audio stop, animation stop and recovery happen at most once per eat.
        if (!isInEating) return;
        AudioManager.instance.StopEatAudio();
        // Read before StopEatAnimation because stopping a legacy animation rewinds it, which would
        // lose the progress.
        float timeRate = handHolder.animationController.EatAnimationTime;
        handHolder.animationController.StopEatAnimation();
        isInEating = false;

        if (foodProperty == null || !foodProperty.isEatable) return;

        // For example, a release at 0.5 stops eating with no recovery and keeps the item, while
        // reaching 0.95 with a count of at least 1 applies recovery.
        if (timeRate > 0.9f && MonoInstance<World>.instance.itemPackage.GetItemCount(handHolder.currentHoldItemId) > 0)
        {
            player.hungerController.OnRecovery(foodProperty.foodLevelValue, foodProperty.foodSaturationLevelValue);
            if (MonoInstance<World>.instance.isTutorial)
            {
                MonoInstance<TutorialManager>.instance.IsEated = true;
            }
                

            // A milk bottle is swapped for an empty bottle instead of being removed.
            if (handHolder.currentHoldItemId == Item.milkBottle.id)
                handHolder.ChangeCurrentHoldItem(Item.emptyBottle.id);
            else
            {
                handHolder.RemoveCurrentHoldItem(false);
            }
        }
    }
}
