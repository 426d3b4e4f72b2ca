//Sent with Platform.FlurryPurchaseJump: 0 and 1 are the coin and gem top-up buttons themselves
public enum JumpType
{
	Drawing = 2,
	Furnance,
	Inventory,
	Mount,
	ShopRefresh,
	SkillReset
}
