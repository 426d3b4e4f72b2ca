/*
 * Opens the purchase confirmation with the refresh text, price and currency, and hands it
 * RefreshShopSales as the callback. That callback reloads the shop's sales and then its money
 * display.
 */
using UnityEngine;

public class UIShopRefreshSalesButtonEvent : MonoBehaviour
{
    public UIShop uiShop;
    public int price;
    public MoneyType moneyType;

    void Start()
    {
        GetComponent<UIEventListener>().onClick = ButtonClick;
    }

    private void ButtonClick(GameObject go)
    {
        MonoInstance<GameSceneController>.instance.uiPurchaseComfirmation.Show(GlobalStringManager.dict["purchase_refresh_sales"], price, moneyType, RefreshShopSales, JumpType.ShopRefresh);
    }

    private void RefreshShopSales()
    {
        uiShop.RefreshSales(true);
        uiShop.RefreshMoney();
    }
}
