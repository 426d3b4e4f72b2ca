/*
 * Static per-level tables for debuff strength and duration, indexed by buff level in
 * EntityLivingBuffController.
 */
using UnityEngine;


public class BuffAttributes
{
    public static float[] burningDamage;
    public static float[] burningDuration;
    public static float[] frozenSpeedReduce;
    public static float[] frozenDuration;
    public static float[] sleepDuration;
    static bool hasInited = false;

    /// <summary>
    /// Only the first call stores the arrays; later calls are ignored, so the tables cannot be
    /// swapped afterwards.
    /// </summary>
    public static void Init(float[] _burningDamage, float[] _burningDuration, float[] _frozenSpeedReduce, float[] _frozenDuration, float[] _sleepDuration)
    {
        if (hasInited)
        {
            return;
        }

        burningDamage = _burningDamage;
        burningDuration = _burningDuration;
        frozenSpeedReduce = _frozenSpeedReduce;
        frozenDuration = _frozenDuration;
        sleepDuration = _sleepDuration;

        hasInited = true;
    }
}
