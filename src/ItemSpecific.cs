//One attribute bar of an item in the package (NewUITabItems.SetItemSpecific)
public class ItemSpecific
{
	public int specificID;
	public float fillAmount;

	public ItemSpecific(int specificID, float fillAmount)
	{
		this.specificID = specificID;
		this.fillAmount = fillAmount;
	}
}
