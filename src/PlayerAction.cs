/// <summary>
/// Actions reported with a count via OnActionComplete, such as Attack after a hit.
/// </summary>
public enum PlayerAction
{
	Dig,
	Attack,
	Recovery
}
