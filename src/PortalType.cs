/// <summary>
/// Picks the list GetPortalList returns: Main for built portals, otherwise the dungeon list.
/// </summary>
public enum PortalType
{
	Main,
	Dungeon
}
