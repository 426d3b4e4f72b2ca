/*
 * One row of the pause screen's quest list, showing a mission's text, rewards and progress. The
 * confirm buttons are enabled only when the mission is completed, and uiPause is set by UIPause
 * when the row is created.
 */
using UnityEngine;

public class UIQuestEntry : MonoBehaviour
{
	public UIPause uiPause;
	
	public UILabel description;

	public UILabel txtBonusType;
	public UISprite imgBonusType;

	public GameObject btComfirm;

	public UILabel txtExperience;
	public UILabel txtCoin;

	public UILabel txtProgress;
	public UILabel txtCompleted;

	private UIButton[] btComfirmArray;

	public void Awake()
	{
		// Caches every UIButton on the confirm object so all of them can be enabled or disabled
		// together.
		btComfirmArray = btComfirm.GetComponents<UIButton> ();
	}

	public void Show(string description, string exp, int bonusType, string coin, string progress, bool isCompleted)
	{
		this.description.text = description;
		txtExperience.text = exp;
		txtCoin.text = coin;
		txtProgress.text = progress;
		
		// Bonus type 0 shows the text COIN and 1 shows GEM; any other value is used as an item id
		// to pick an icon sprite.
		if(bonusType == 0)
		{
			txtBonusType.enabled = true;
			txtBonusType.text = "COIN";
			imgBonusType.enabled = false;
		}
		else if(bonusType == 1)
		{
			txtBonusType.enabled = true;
			txtBonusType.text = "GEM";
			imgBonusType.enabled = false;
		}
		else
		{
			txtBonusType.enabled = false;
			imgBonusType.enabled = true;
			imgBonusType.spriteName = MonoInstance<UIItemIconFactory>.instance.spriteNames[bonusType];
		}
		
		// A completed mission hides its progress text and enables the confirm buttons; otherwise
		// the buttons are disabled.
		if(isCompleted)
		{
			txtProgress.enabled = false;
			foreach(UIButton bt in btComfirmArray)
			{
				bt.isEnabled = true;
			}
		}
		else
		{
			txtProgress.enabled = true;
			foreach(UIButton bt in btComfirmArray)
			{
				bt.isEnabled = false;
			}
		}
		
		NGUITools.SetActive(gameObject, true);
	}

	public void Hide()
	{
		NGUITools.SetActive(gameObject, false);
	}
}
