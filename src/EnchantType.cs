/// <summary>
/// The element of the chosen combat route's sword enchant, or None.
/// </summary>
public enum EnchantType
{
	None,
	Fire,
	Ice
}
