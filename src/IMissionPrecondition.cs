/// <summary>
/// A single parameterless check that returns true when the precondition is met.
/// </summary>
public interface IMissionPrecondition
{
	bool CheckPrecondition ();
}
