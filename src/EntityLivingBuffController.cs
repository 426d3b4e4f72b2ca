/*
 * Tracks one debuff (burning, frozen or sleep) and a short red hurt flash for a living entity, and
 * drives its material colors. SetBuff starts a buff. Update must run each frame to fade the hurt
 * tint, deal burning damage through the regulator, and expire buffs using the BuffAttributes
 * duration for their level. PassedTime and Reset(type, level, passedTime) let a saved buff resume
 * partway through.
 */
using UnityEngine;


public class EntityLivingBuffController
{
    /// <summary>
    /// Length in seconds of the red hurt flash.
    /// </summary>
    private const float HURT_DURATION = 0.5f;
    private const float BURNING_DURATION = 8.0f;
    private const float FROZEN_DURATION = 8.0f;

    public Color normalColor = Color.white;
    public Color frozenColor;

    bool isInHurt;
    float lastHurtTime;
    BuffType buffType;
    /// <summary>
    /// Tint the hurt flash fades back to: frozenColor while frozen, normalColor otherwise.
    /// </summary>
    Color buffColor;
    int buffLevel;
    /// <summary>
    /// Start time of the current buff; expiry is measured from it.
    /// </summary>
    float lastBuffChangeTime;


    EntityLiving entity;
    Material entityMaterial;
    /// <summary>
    /// May be null; every color write checks it first.
    /// </summary>
    Material entityExtraMaterial;

    Regulator burningRegulator;
    GameObject burningFire;

    public EntityLivingBuffController(EntityLiving entity)
    {
        this.entity = entity;
        entityMaterial = entity.GetMaterial();
        entityExtraMaterial = entity.GetExtraMaterial();
        buffType = BuffType.None;
        burningRegulator = new Regulator(0.7f); // 每0.7秒燃烧一次
    }

    /// <summary>
    /// Returns the frozen table value for the current level, and 1.0 when the entity is not frozen.
    /// </summary>
    public float SpeedReduce
    {
        get
        {
            if (buffType == BuffType.Frozen)
            {
                return BuffAttributes.frozenSpeedReduce[buffLevel];
            }
            else
            {
                return 1.0f;
            }
        }
    }

    /// <summary>
    /// Clears state only; materials, the fire effect and the start time are left untouched.
    /// </summary>
    public void Reset()
    {
        isInHurt = false;
        buffType = BuffType.None;
        buffColor = normalColor;
        buffLevel = 0;
    }

    /// <summary>
    /// Restores a saved buff. The start time is backdated by passedTime, so a burning buff lasting
    /// 8 s restored with passedTime 3 ends 5 s later. Because Reset sets the type to None first, a
    /// restored burning buff creates its fire effect.
    /// </summary>
    public void Reset(BuffType type, int level, float passedTime)
    {
        Reset();
        burningRegulator.Reset();
        SetBuff(type, level);
        lastBuffChangeTime = MonoInstance<TimeManager>.instance.lastTime - passedTime;
    }

    /// <summary>
    /// Hides the fire and resets colors without changing the buff state.
    /// </summary>
    public void ResetAllEffect()
    {
        if (burningFire != null)
        {
            burningFire.SetActiveRecursively(false);
            burningFire = null;
        }

        entityMaterial.color = normalColor;
        if (entityExtraMaterial != null)
        {
            entityExtraMaterial.color = normalColor;
        }
    }

    public void Update()
    {
        if (isInHurt)
        {
            Color color = entityMaterial.color;
            // Within 0.5 s of the hit the color eases toward buffColor at a rate of deltaTime * 7.
            // After that it snaps to buffColor and the flash ends.
            if (MonoInstance<TimeManager>.instance.time - lastHurtTime < HURT_DURATION)
            {
                color = Color.Lerp(color, buffColor, Time.deltaTime * 7);
            }
            else
            {
                color = buffColor;
                isInHurt = false;
            }
            entityMaterial.color = color;
            if (entityExtraMaterial != null)
            {
                entityExtraMaterial.color = color;
            }
        }

        if (buffType == BuffType.Frozen)
        {
            if (MonoInstance<TimeManager>.instance.time - lastBuffChangeTime > BuffAttributes.frozenDuration[buffLevel])
            {
                SetBuff(BuffType.None, 0);
            }
        }
        else if (buffType == BuffType.Burning)
        {
            if (burningRegulator.IsReady(Time.deltaTime))
            {
                entity.OnDamage(DamageType.Burning, BuffAttributes.burningDamage[buffLevel]);
            }
            // Burning also ends at once when the entity is in or on water.
            if (MonoInstance<TimeManager>.instance.time - lastBuffChangeTime > BuffAttributes.burningDuration[buffLevel] ||
                entity.isInWater || entity.isOnWater)
            {
                SetBuff(BuffType.None, 0);
            }
        }
        else if (buffType == BuffType.Sleep)
        {
            if (MonoInstance<TimeManager>.instance.time - lastBuffChangeTime > BuffAttributes.sleepDuration[buffLevel])
            {
                SetBuff(BuffType.None, 0);
            }
        }
    }

    /// <summary>
    /// Sets red immediately; Update fades it back afterwards.
    /// </summary>
    public void PlayAnimHurt()
    {
        lastHurtTime = MonoInstance<TimeManager>.instance.time;
        isInHurt = true;
        entityMaterial.color = Color.red;
        if (entityExtraMaterial != null)
        {
            entityExtraMaterial.color = Color.red;
        }
    }

    /// <summary>
    /// Switching into burning creates the fire effect at firePos, or at the entity's transform when
    /// firePos is null, and restarts the damage interval. Setting burning again while already
    /// burning keeps both but restarts the timer and level. Any other type removes the fire. The
    /// new color overwrites any red hurt tint at once.
    /// </summary>
    public void SetBuff(BuffType buffType, int buffLevel)
    {
        if (buffType == BuffType.Burning)
        {
            if (this.buffType != BuffType.Burning)
            {
                if (burningFire == null)
                {
                    if (entity.firePos != null)
                    {
                        burningFire = MonoInstance<SimpleEffectPool>.instance.CreateSimple(entity.fireType, entity.firePos);
                    }
                    else
                    {
                        burningFire = MonoInstance<SimpleEffectPool>.instance.CreateSimple(entity.fireType, entity.transform);
                    }
                }
                burningRegulator.Reset();
            }
        }
        else
        {
            if (burningFire != null)
            {
                burningFire.SetActiveRecursively(false);
                burningFire = null;
            }
        }
        this.buffType = buffType;
        lastBuffChangeTime = MonoInstance<TimeManager>.instance.time;
        if (buffType == BuffType.Frozen)
        {
            buffColor = frozenColor;
        }
        else
        {
            buffColor = normalColor;
        }
        entityMaterial.color = buffColor;
        if (entityExtraMaterial != null)
        {
            entityExtraMaterial.color = buffColor;
        }
        this.buffLevel = buffLevel;
    }

    public BuffType GetBuff()
    {
        return buffType;
    }

    public int BuffLevel
    {
        get
        {
            return buffLevel;
        }
    }

    /// <summary>
    /// Time since the buff started, measured on lastTime; it is the value to hand back to Reset
    /// when restoring.
    /// </summary>
    public float PassedTime
    {
        get
        {
            return MonoInstance<TimeManager>.instance.lastTime - lastBuffChangeTime;
        }
    }
}
