/*
 * Switches between tab panels (uiTabs) and tab buttons (btTabs) paired by index. It refuses a tab
 * that reports a level limit by showing its error message, and notifies eventChangeTab of each
 * switch.
 */
using UnityEngine;

public class NewUITabHolder : MonoBehaviour
{
	public NewUITabBase[] uiTabs;

	public TabButtonEntry[] btTabs;

	public int currentSelect;

	public NewUITabHolder.EventChangeTab eventChangeTab;

	public void InstanceItems()
	{
		for (int i = 0; i < this.uiTabs.Length; i++)
		{
			this.uiTabs[i].InstanceItems();
		}
	}

	public void SetSelect(int index)
	{
		MonoInstance<AudioManager>.instance.PlayButtonSound();
		if (this.uiTabs != null && index < this.uiTabs.Length && this.uiTabs[index].IsLevelLimited())
		{
			MonoInstance<GameSceneController>.instance.uiMessage.ShowErrorMessage(this.uiTabs[index].GetErrorMessage());
		}
		else
		{
			int previousSelect = this.currentSelect;
			this.currentSelect = index;
			// Loops over the buttons and indexes uiTabs with the same i, so a non-empty uiTabs
			// needs at least as many panels as there are buttons. Level-limit marks are refreshed
			// on every button.
			for (int i = 0; i < this.btTabs.Length; i++)
			{
				if (i == this.currentSelect)
				{
					if (this.uiTabs.Length > 0)
					{
						this.uiTabs[i].Show();
					}
					this.btTabs[i].SetSelected();
				}
				else
				{
					if (this.uiTabs.Length > 0)
					{
						this.uiTabs[i].Hide();
					}
					this.btTabs[i].SetUnselected();
				}
				if (this.uiTabs != null && i < this.uiTabs.Length && this.uiTabs[i].IsLevelLimited())
				{
					this.btTabs[i].SetLevelLimited(true);
				}
				else
				{
					this.btTabs[i].SetLevelLimited(false);
				}
			}
			// Fires even when index equals the previous tab.
			if (this.eventChangeTab != null)
			{
				this.eventChangeTab(previousSelect, this.currentSelect);
			}
		}
	}

	public delegate void EventChangeTab(int fromIndex, int toIndex);
}
