/*
 * Stores a drawing's money type, price and unlock flag; SetUnlockState just overwrites the flag.
 */
using UnityEngine;

public class CompoundDrawing{
	public bool isUnlocked = false;
	public MoneyType moneyType;
	public int price;
	
	public CompoundDrawing(MoneyType moneyType, int price)
	{
		this.moneyType = moneyType;
		this.price = price;
	}

	public void SetUnlockState(bool isUnlocked)
	{
		this.isUnlocked = isUnlocked;
	}
}
