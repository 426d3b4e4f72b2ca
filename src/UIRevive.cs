/*
 * Revive prompt that shows the cost for the player's current level, reading both the currency and
 * the amount from GlobalData arrays indexed by that level.
 */
using UnityEngine;

public class UIRevive : MonoBehaviour
{
	public UISprite imgMoney;
	public UILabel txtMoney;
	
	public string coinSpriteName;
	public string gemSpriteName;
	
	public void Show()
	{
		// The level must be a valid index into both reviveMoneyType and reviveMoney.
		int playerLevel = MonoInstance<World>.instance.player.skillManager.Level;
		imgMoney.spriteName = GlobalData.reviveMoneyType[playerLevel] == MoneyType.Coin ? coinSpriteName : gemSpriteName;
		txtMoney.text = GlobalData.reviveMoney[playerLevel].ToString();
		NGUITools.SetActive(gameObject, true);
	}
	
	public void Hide()
	{
		NGUITools.SetActive(gameObject, false);
	}
}
