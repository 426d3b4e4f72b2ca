/*
 * Runs the base escape-from-sunlight behaviour, then passes the entity, its own 0.6-second
 * Regulator and the frame time to AnimalBehavior_MoveToTarget_Box.Hop each frame.
 */
using BehaviorTree;

// The box monster hops away from the sun, as AnimalBehavior_Wander_Box hops around.
public class AnimalBehavior_EscapeForSunLight_Box : AnimalBehavior_EscapeForSunLight
{
    private Regulator moveTimer;

    public AnimalBehavior_EscapeForSunLight_Box(BevNode _o_ParentNode)
        : base(_o_ParentNode)
    {
        moveTimer = new Regulator(0.6f);
    }

    protected override void _DoEnter(object _o_Input)
    {
        base._DoEnter(_o_Input);

        // The regulator is reset on every enter, so each escape starts with a fresh timer.
        moveTimer.Reset();
    }

    protected override BevRunningStatus _DoExecute(object _o_Input, object _o_Output)
    {
        BevRunningStatus status = base._DoExecute(_o_Input, _o_Output);
        var agent = _o_Input as BevInputData;
        // Hop runs after the base step on the same frame, and the base status is returned
        // unchanged.
        if (agent != null)
            AnimalBehavior_MoveToTarget_Box.Hop(agent.entity, moveTimer, agent.deltaTime);
        return status;
    }
}
