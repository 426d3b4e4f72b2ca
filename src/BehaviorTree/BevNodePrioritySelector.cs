/*
 * Evaluation and ticking share two indices. _DoEvaluate writes mui_CurrentSelectedIndex, and
 * _DoTick compares it with mui_LastSelectedIndex, so Evaluate must run before each Tick for the
 * choice to be current.
 */
namespace BehaviorTree
{
// Runs the first child (in the order they were added) whose evaluation passes; a child that loses its turn is transitioned out.
public class BevNodePrioritySelector : BevNode
{
    /// <summary>
    /// Child chosen by the latest evaluation, or the invalid index when none passed.
    /// </summary>
    protected int mui_CurrentSelectedIndex = k_BLimited_InvalidChildNodeIndex;
    /// <summary>
    /// Child that ticked last and has not finished; it is the one transitioned out when another
    /// child wins or when the selector itself is left.
    /// </summary>
    protected int mui_LastSelectedIndex = k_BLimited_InvalidChildNodeIndex;
    public BevNodePrioritySelector(BevNode _o_ParentNode)
        : base(_o_ParentNode)
    {
    }
    protected override bool _DoEvaluate(object input)
    {
        mui_CurrentSelectedIndex = k_BLimited_InvalidChildNodeIndex;
        for (int i = 0; i < mul_ChildNodeCount; ++i)
        {
            if (mao_ChildNodeList[i].Evaluate(input))
            {
                mui_CurrentSelectedIndex = i;
                return true;
            }
        }
        return false;
    }
    protected override void _DoTransition(object input)
    {
        if (_bCheckIndex(mui_LastSelectedIndex))
        {
            mao_ChildNodeList[mui_LastSelectedIndex].Transition(input);
        }
        mui_LastSelectedIndex = k_BLimited_InvalidChildNodeIndex;
    }
    protected override BevRunningStatus _DoTick(object input, object output)
    {
        BevRunningStatus status = BevRunningStatus.k_BRS_Finish;
        if (_bCheckIndex(mui_CurrentSelectedIndex) && mui_LastSelectedIndex != mui_CurrentSelectedIndex)
        {
            if (_bCheckIndex(mui_LastSelectedIndex))
            {
                mao_ChildNodeList[mui_LastSelectedIndex].Transition(input);
            }
            mui_LastSelectedIndex = mui_CurrentSelectedIndex;
        }
        if (_bCheckIndex(mui_LastSelectedIndex))
        {
            // Example: B is running and A now evaluates first, so B is transitioned out and A is
            // ticked; when A finishes, the last index clears and the next evaluation chooses
            // again.
            status = mao_ChildNodeList[mui_LastSelectedIndex].Tick(input, output);
            if (status == BevRunningStatus.k_BRS_Finish)
            {
                mui_LastSelectedIndex = k_BLimited_InvalidChildNodeIndex;
            }
        }
        return status;
    }
}
}
