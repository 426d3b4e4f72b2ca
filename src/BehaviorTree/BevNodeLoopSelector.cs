namespace BehaviorTree
{
// Runs its first child loopCount times in a row. With evaluateOnlyOnStart the child's evaluation is checked
// only before the first round; once started the loop goes on until the rounds are done or a selector leaves it.
public class BevNodeLoopSelector : BevNode
{
    private int mi_LoopCount;
    private int mi_CurrentCount;
    private bool mb_EvaluateOnlyOnStart;
    private bool mb_Running;
    public BevNodeLoopSelector(BevNode _o_ParentNode, int _i_LoopCount, bool _b_EvaluateOnlyOnStart)
        : base(_o_ParentNode)
    {
        mi_LoopCount = _i_LoopCount;
        mb_EvaluateOnlyOnStart = _b_EvaluateOnlyOnStart;
    }
    protected override bool _DoEvaluate(object input)
    {
        if (!_bCheckIndex(0))
        {
            return false;
        }
        if (mb_EvaluateOnlyOnStart && mb_Running)
        {
            return true;
        }
        return mi_CurrentCount < mi_LoopCount && mao_ChildNodeList[0].Evaluate(input);
    }
    protected override void _DoTransition(object input)
    {
        if (_bCheckIndex(0))
        {
            mao_ChildNodeList[0].Transition(input);
        }
        mi_CurrentCount = 0;
        mb_Running = false;
    }
    protected override BevRunningStatus _DoTick(object input, object output)
    {
        mb_Running = true;
        BevRunningStatus status = mao_ChildNodeList[0].Tick(input, output);
        if (status == BevRunningStatus.k_BRS_Finish && ++mi_CurrentCount < mi_LoopCount)
        {
            status = BevRunningStatus.k_BRS_Executing;
        }
        if (status == BevRunningStatus.k_BRS_Finish)
        {
            mi_CurrentCount = 0;
            mb_Running = false;
        }
        return status;
    }
}
}
