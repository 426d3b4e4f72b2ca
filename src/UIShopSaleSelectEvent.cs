/*
 * Buys the sale entry this button belongs to through UIShop.BuyItem on click.
 */
using UnityEngine;

public class UIShopSaleSelectEvent : MonoBehaviour
{
    public UIShop uiShop;
    public UIShopSaleItemEntry saleEntry;

    void Start()
    {
        GetComponent<UIEventListener>().onClick = ButtonClick;
    }

    private void ButtonClick(GameObject go)
    {
        uiShop.BuyItem(saleEntry);
    }
}
