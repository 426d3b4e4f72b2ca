/*
 * Extra condition a node can require; subclasses test the input.
 */
namespace BehaviorTree
{
public abstract class BevNodePrecondition
{
    public abstract bool ExternalCondition(object input);
}
}
