/*
 * Precondition that passes only while the entity's health is strictly below the threshold given to
 * the constructor; a null or non-BevInputData input fails.
 */
using BehaviorTree;

public class AnimalBehavior_PreconditionHealthLowerThan : BevNodePrecondition
{
    private float health;

    public AnimalBehavior_PreconditionHealthLowerThan(float _health)
    {
        health = _health;
    }

    public override bool ExternalCondition(object input)
    {
        var agent = input as BevInputData;
        return agent != null && agent.entity.GetHealth() < health;
    }
}
