using UnityEngine;

/// <summary>
/// Useful for generating periodic events,
/// e.g. for slowing the pathfinding rate
/// </summary>

public class Regulator
{
	private float timePeriod;
	private float timePeriodInverse;
	private float timeStep;


    public Regulator()
    {
        timePeriod = 1;
        timePeriodInverse = 1;
        timeStep = 0;
    }
    public Regulator(float timePeriod)
    {
        this.timePeriod = timePeriod;
        this.timePeriodInverse = 1.0f / timePeriod;
        timeStep = 0;
    }

    public void Reset()
    {
        timeStep = 0;
    }

    public void ForceReady()
    {
        // Sets the time past the period, so the next IsReady is true for any non-negative delta.
        timeStep = timePeriod + 1;
    }

    public void SetTimePeriod(float timePeriod)
    {
        this.timePeriod = timePeriod;
        this.timePeriodInverse = 1.0f / timePeriod;
    }

    public float GetNormalizedTime()
    {
        // Fraction of the period elapsed, which stays below 1 between firings.
        return timeStep * timePeriodInverse;
    }

    public float GetTime()
    {
        return timeStep;
    }
	/// <summary>
	/// Fires once the period is reached and resets to 0, dropping the overshoot. Period 1 with 0.6
	/// s steps fires at 1.2, losing 0.2.
	/// </summary>
	public bool IsReady(float deltaTime)
	{
		timeStep += deltaTime;

		if(timeStep < timePeriod)
		{
			return false;
		}

		//the time period has elapsed so reset timeStep and return positive
		timeStep = 0;

		return true;
	}
}
