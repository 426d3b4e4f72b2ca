/*
 * Base behavior-tree node that holds up to 16 children in a fixed array, a parent link, an
 * optional precondition and active-node bookkeeping. The public Evaluate, Tick and Transition
 * methods forward to protected virtual hooks that subclasses override. Evaluate combines the
 * precondition with _DoEvaluate.
 */
namespace BehaviorTree
{
public class BevNode
{
    public  const int k_BLimited_MaxChildNodeCnt = 16;
    /// <summary>
    /// Equals the capacity (16), one past the highest valid child index, so it can mark "no child".
    /// </summary>
    public  const int k_BLimited_InvalidChildNodeIndex = k_BLimited_MaxChildNodeCnt;
    protected BevNode[] mao_ChildNodeList = new BevNode[k_BLimited_MaxChildNodeCnt];
    protected int mul_ChildNodeCount;
    protected BevNode mo_ParentNode;
    /// <summary>
    /// mo_ActiveNode is the currently active descendant; mo_LastActiveNode holds the value it had
    /// before the most recent SetActiveNode call.
    /// </summary>
    protected BevNode mo_ActiveNode; 
    protected BevNode mo_LastActiveNode;
    protected BevNodePrecondition mo_NodePrecondition;
    protected string mz_DebugName;
    public BevNode(BevNode _o_ParentNode)
        : this(_o_ParentNode, null)
    {
    }
    public BevNode(BevNode _o_ParentNode, BevNodePrecondition _o_NodeScript)
    {
        mul_ChildNodeCount = 0;
        mz_DebugName = "UNNAMED";
        mo_ActiveNode = null;
        mo_LastActiveNode = null;
        mo_NodePrecondition = null;
        for (int i = 0; i < k_BLimited_MaxChildNodeCnt; ++i)
        {
            mao_ChildNodeList[i] = null;
        }
        _SetParentNode(_o_ParentNode);
        SetNodePrecondition(_o_NodeScript);
    }
    protected virtual bool _DoEvaluate(object input)
    {
        return true;
    }
    protected virtual void _DoTransition(object input)
    {
    }
    protected virtual BevRunningStatus _DoTick(object input, object output)
    {
        return BevRunningStatus.k_BRS_Finish;
    }
    protected void _SetParentNode(BevNode _o_ParentNode)
    {
        mo_ParentNode = _o_ParentNode;
    }
    protected bool _bCheckIndex(int _ui_Index)
    {
        // Checks against the number of children added, not the array capacity.
        return _ui_Index >= 0 && _ui_Index < mul_ChildNodeCount;
    }
    public string GetDebugName()
    {
        return mz_DebugName;
    }
    public BevNode SetDebugName(string _debugName)
    {
        mz_DebugName = _debugName;
        return this;
    }
    public void SetActiveNode(BevNode _o_Node)
    {
        // Climbs to the root, and each ancestor shifts its current active node into its
        // last-active slot before storing the new one.
        mo_LastActiveNode = mo_ActiveNode;
        mo_ActiveNode = _o_Node;
        if (mo_ParentNode != null)
        {
            mo_ParentNode.SetActiveNode(_o_Node);
        }
    }
    public BevNode GetLastActiveNode()
    {
        return mo_LastActiveNode;
    }
    public BevNode SetNodePrecondition(BevNodePrecondition _o_NodePrecondition)
    {
        if (mo_NodePrecondition != _o_NodePrecondition)
        {
            mo_NodePrecondition = _o_NodePrecondition;
        }
        return this;
    }
    /// <summary>
    /// Once 16 children are present, it logs and ignores further calls. It does not set the child's
    /// parent link, which comes from the child's own constructor.
    /// </summary>
    public BevNode AddChildNode(BevNode _o_ChildNode)
    {
        if (mul_ChildNodeCount == k_BLimited_MaxChildNodeCnt)
        {
            UnityEngine.Debug.Log("The number of child nodes is up to " + k_BLimited_MaxChildNodeCnt);
            return this;
        }
        mao_ChildNodeList[mul_ChildNodeCount] = _o_ChildNode;
        ++mul_ChildNodeCount;
        return this;
    }
    public BevRunningStatus Tick(object input, object output)
    {
        return _DoTick(input, output);
    }
    public bool Evaluate(object input)
    {
        // Short-circuits: when the precondition fails, _DoEvaluate is not called.
        return (mo_NodePrecondition == null || mo_NodePrecondition.ExternalCondition(input)) && _DoEvaluate(input);
    }
    public void Transition(object input)
    {
        _DoTransition(input);
    }
}
}
