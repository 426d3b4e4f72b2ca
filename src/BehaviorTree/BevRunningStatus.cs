/*
 * Tick results: still running, finished, or interrupted by a transition.
 */
namespace BehaviorTree
{
public enum BevRunningStatus
{
    k_BRS_ERROR_Transition = -1,
    k_BRS_Executing = 0,
    k_BRS_Finish = 1,
}
}
