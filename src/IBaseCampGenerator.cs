/// <summary>
/// Marker interface with no members, so it requires nothing of an implementer.
/// </summary>
public interface IBaseCampGenerator
{
}
