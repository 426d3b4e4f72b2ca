/*
 * Holds one positive buff for the player, either heal or defence, with an amount and a duration.
 * Update must run each frame: it clears the buff on death or when time is up, and applies healing
 * over time.
 */
using UnityEngine;


public class EntityPlayerBuffController
{
    public GainType buffType;
    private EntityPlayer player;
    private float lastBuffChangeTime;
    public float buffAddition;
    public float buffDuration;

    public EntityPlayerBuffController(EntityPlayer player)
    {
        this.player = player;
        buffType = GainType.None;
    }

    /// <summary>
    /// Remaining seconds, or 0 with no buff; it can be negative once expired until the next Update.
    /// For example, duration 10 with 4 elapsed gives 6. The setter restarts the timer with a new
    /// duration and keeps the type.
    /// </summary>
    public float RestTime
    {
        get
        {
            if (buffType == GainType.None)
            {
                return 0.0f;
            }
            return (buffDuration - (MonoInstance<TimeManager>.instance.time - lastBuffChangeTime));
        }
        set
        {
            buffDuration = value;
            lastBuffChangeTime = MonoInstance<TimeManager>.instance.time;
        }
    }

    /// <summary>
    /// Returns buffAddition only while a Defence buff is active, and 0 otherwise.
    /// </summary>
    public float IceDefense
    {
        get
        {
            if (buffType != GainType.Defence)
            {
                return 0f;
            }
            else
            {
                return buffAddition;
            }
        }
    }

    public void Update()
    {
        if (player.IsDead)
        {
            SetBuff(GainType.None, 0, 0);
        }
        if (buffType == GainType.Heal)
        {
            if (MonoInstance<TimeManager>.instance.time - lastBuffChangeTime >= buffDuration)
            {
                SetBuff(GainType.None, 0, 0);
            }
            else
            {
                // buffAddition is a rate per second; scaling by deltaTime means 5 restores about 5
                // health each second.
                player.OnRecovery(buffAddition * Time.deltaTime);
            }
        }
        else if (buffType == GainType.Defence)
        {
            if (MonoInstance<TimeManager>.instance.time - lastBuffChangeTime >= buffDuration)
            {
                SetBuff(GainType.None, 0, 0);
            }
        }
    }

    public void SetBuff(GainType buffType, float addition, float duration)
    {
        this.buffType = buffType;
        lastBuffChangeTime = MonoInstance<TimeManager>.instance.time;
        buffAddition = addition;
        buffDuration = duration;
    }
}
