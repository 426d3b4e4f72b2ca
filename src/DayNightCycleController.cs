using UnityEngine;

// The time of day from the world's ticks (one a second): day from sunrise to sunset, then night, whose sky
// light fades in and out over the twilight; moves the sun and the moon.
public class DayNightCycleController : MonoInstance<DayNightCycleController>
{
    public int totalTicksPerDay = 1200;
    public int sunriseTicks = 300;
    public int sunsetTicks = 840;
    public int twilightTicks = 60;
    public int maxSkyLightReduce = 11;

    public MeshRenderer sun;
    public MeshRenderer moon;

    private int ticksOfDay;

    public int SkyLightReduce
    {
        get;
        private set;
    }

    public void Initialize(int ticks)
    {
        ForceSetTime(ticks);
    }

    public void ForceSetTime(int ticks)
    {
        ticksOfDay = ticks % totalTicksPerDay;
        if (ticksOfDay >= sunriseTicks && ticksOfDay < sunsetTicks)
        {
            SkyLightReduce = 0;
        }
        else
        {
            int sinceSunset = (ticksOfDay - sunsetTicks + totalTicksPerDay) % totalTicksPerDay;
            int untilSunrise = (sunriseTicks - ticksOfDay + totalTicksPerDay) % totalTicksPerDay;
            SkyLightReduce = Mathf.Min(maxSkyLightReduce, Mathf.Min(sinceSunset, untilSunrise) * maxSkyLightReduce / twilightTicks);
        }
        float angle = (ticksOfDay - sunriseTicks) * 360f / totalTicksPerDay;
        sun.transform.rotation = Quaternion.Euler(angle, 0f, 0f);
        moon.transform.rotation = Quaternion.Euler(angle + 180f, 0f, 0f);
    }

    // the chunks' meshes carry the light, so a change of sky light asks the world to rebuild them
    public void SetTime(int ticks)
    {
        int oldSkyLightReduce = SkyLightReduce;
        ForceSetTime(ticks);
        if (SkyLightReduce != oldSkyLightReduce)
        {
            MonoInstance<World>.instance.NeedUpdateSkyLight = true;
        }
    }

    // the ticks of the next sunrise
    public int SetToDayTime(int ticks)
    {
        int dayStart = ticks - ticks % totalTicksPerDay;
        return ticks % totalTicksPerDay < sunriseTicks ? dayStart + sunriseTicks : dayStart + totalTicksPerDay + sunriseTicks;
    }

    public bool IsAtNight()
    {
        return ticksOfDay >= sunsetTicks || ticksOfDay < sunriseTicks;
    }

    public bool IsSkyDark()
    {
        return SkyLightReduce > maxSkyLightReduce / 2;
    }
}
