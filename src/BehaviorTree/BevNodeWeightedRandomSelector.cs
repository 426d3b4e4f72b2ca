/*
 * Weights are stored by child index through the two-argument AddChildNode. _DoEvaluate keeps the
 * last running child while it still evaluates; otherwise it sums the weights of the passing
 * children and draws one. The inherited _DoTick then switches to the chosen child and runs it.
 */
namespace BehaviorTree
{
// Keeps the running child until it finishes, then draws the next one among the children whose evaluation passes, by weight.
public class BevNodeWeightedRandomSelector : BevNodePrioritySelector
{
    private float[] maf_Weights = new float[k_BLimited_MaxChildNodeCnt];
    private bool[] mab_Passed = new bool[k_BLimited_MaxChildNodeCnt];
    public BevNodeWeightedRandomSelector(BevNode _o_ParentNode)
        : base(_o_ParentNode)
    {
    }
    public BevNode AddChildNode(BevNode _o_ChildNode, float _f_Weight)
    {
        if (mul_ChildNodeCount < k_BLimited_MaxChildNodeCnt)
        {
            // The current count is the index the child is about to take, so the weight lands in
            // its slot.
            maf_Weights[mul_ChildNodeCount] = _f_Weight;
        }
        return AddChildNode(_o_ChildNode);
    }
    protected override bool _DoEvaluate(object input)
    {
        if (_bCheckIndex(mui_LastSelectedIndex) && mao_ChildNodeList[mui_LastSelectedIndex].Evaluate(input))
        {
            mui_CurrentSelectedIndex = mui_LastSelectedIndex;
            return true;
        }
        mui_CurrentSelectedIndex = k_BLimited_InvalidChildNodeIndex;
        float total = 0;
        for (int i = 0; i < mul_ChildNodeCount; ++i)
        {
            // A child with zero or negative weight is never evaluated or chosen.
            mab_Passed[i] = maf_Weights[i] > 0 && mao_ChildNodeList[i].Evaluate(input);
            if (mab_Passed[i])
            {
                total += maf_Weights[i];
            }
        }
        if (total <= 0)
        {
            return false;
        }
        // Example: passing weights 1 and 3 give a total of 4; r = 2.5 leaves 1.5 after the first
        // and -0.5 after the second, so the second is picked. If r equals the total, nothing drops
        // below zero and the last passing child stays selected.
        float r = UnityEngine.Random.Range(0f, total);
        for (int i = 0; i < mul_ChildNodeCount; ++i)
        {
            if (!mab_Passed[i])
            {
                continue;
            }
            mui_CurrentSelectedIndex = i;
            r -= maf_Weights[i];
            if (r < 0)
            {
                break;
            }
        }
        return true;
    }
}
}
