/*
 * Shows food as a sprite fill of the player's food over its maximum, so 10 of 20 fills half, and
 * shows defense as a number.
 */
using UnityEngine;

public class NewUIPlayerStatus : MonoBehaviour
{
	public UISprite imgFood;
	public UILabel txtDefense;

	public void SetFoodLevel(int foodLevel)
	{
		imgFood.fillAmount = (float)foodLevel / MonoInstance<World>.instance.player.hungerController.maxFoodLevel;
	}

	public void SetDefenseLevel(int defense)
	{
		txtDefense.text = defense.ToString();
	}
}
