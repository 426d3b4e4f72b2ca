/*
 * A leaf's lifecycle is driven by me_Status. On a Ready tick the node calls _DoEnter and becomes
 * Running, and each Running tick calls _DoExecute. Any result other than Executing moves it to
 * Finish, which in the same tick calls _DoExit and returns to Ready. mb_NeedExit pairs each
 * _DoEnter with one _DoExit, whether the node finishes or is interrupted through _DoTransition.
 */
namespace BehaviorTree
{
// A leaf: enters once, executes each tick until it finishes, then exits (also when a selector leaves it).
public class BevNodeTerminal : BevNode
{
    private enum TerminalNodeStatus
    {
        k_TNS_Ready,
        k_TNS_Running,
        k_TNS_Finish,
    }
    private TerminalNodeStatus me_Status = TerminalNodeStatus.k_TNS_Ready;
    private bool mb_NeedExit;
    public BevNodeTerminal(BevNode _o_ParentNode)
        : base(_o_ParentNode)
    {
    }
    public BevNodeTerminal(BevNode _o_ParentNode, BevNodePrecondition _o_NodePrecondition)
        : base(_o_ParentNode, _o_NodePrecondition)
    {
    }
    protected override void _DoTransition(object input)
    {
        if (mb_NeedExit)
        {
            // The k_BRS_ERROR_Transition exit reason tells subclasses that the node was
            // interrupted rather than finished.
            _DoExit(input, BevRunningStatus.k_BRS_ERROR_Transition);
        }
        SetActiveNode(null);
        me_Status = TerminalNodeStatus.k_TNS_Ready;
        mb_NeedExit = false;
    }
    protected override BevRunningStatus _DoTick(object input, object output)
    {
        BevRunningStatus status = BevRunningStatus.k_BRS_Finish;
        if (me_Status == TerminalNodeStatus.k_TNS_Ready)
        {
            _DoEnter(input);
            mb_NeedExit = true;
            me_Status = TerminalNodeStatus.k_TNS_Running;
            SetActiveNode(this);
        }
        if (me_Status == TerminalNodeStatus.k_TNS_Running)
        {
            // Enter and the first execute happen on the same tick, so a node whose _DoExecute
            // finishes at once enters, executes and exits in one call.
            status = _DoExecute(input, output);
            SetActiveNode(this);
            if (status != BevRunningStatus.k_BRS_Executing)
            {
                me_Status = TerminalNodeStatus.k_TNS_Finish;
            }
        }
        if (me_Status == TerminalNodeStatus.k_TNS_Finish)
        {
            if (mb_NeedExit)
            {
                _DoExit(input, status);
            }
            me_Status = TerminalNodeStatus.k_TNS_Ready;
            mb_NeedExit = false;
            SetActiveNode(null);
        }
        return status;
    }
    protected virtual void _DoEnter(object input)
    {
    }
    protected virtual BevRunningStatus _DoExecute(object input, object output)
    {
        return BevRunningStatus.k_BRS_Finish;
    }
    protected virtual void _DoExit(object input, BevRunningStatus _ui_ExitID)
    {
    }
}
}
