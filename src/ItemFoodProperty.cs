/// <summary>
/// Food values that ItemFileReader.SetItemBasic reads from columns 13 and 14.
/// </summary>
public class ItemFoodProperty : ItemCommonProperty
{
	public bool isEatable;
	public int foodLevelValue;
	public float foodSaturationLevelValue;
}
