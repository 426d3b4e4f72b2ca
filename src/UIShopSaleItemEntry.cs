/*
 * Holds the widgets of one item for sale; here only its sold-out mark is toggled.
 */
using UnityEngine;

public class UIShopSaleItemEntry : MonoBehaviour
{
	public UISprite imgBt;
	public UILabel txtNum;
	public UISprite imgPrice;
	public UILabel txtPrice;
	public UISprite imgSoldOut;

	public void ShowSoldOut()
	{
		imgSoldOut.enabled = true;
	}

	public void HideSoldOut()
	{
		imgSoldOut.enabled = false;
	}
}
