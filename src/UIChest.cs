/*
 * Chest panel with two sides, the chest's package and the player's package, that plays open and
 * close sounds and swaps slot contents between the sides. A pick while nothing is selected on the
 * other side only toggles the selection; a pick with a selection on the other side swaps both
 * slots, marks the chest's chunk dirty, and refreshes both sides and the short package bar.
 */
using UnityEngine;

public class UIChest : NewUIBase
{
	public GameObject buttonMask;
	public UISprite imgClose;
	public UIChestPackage uiChestPackage;
	public UIChestPackage uiChestPlayerPackage;

	private Chunk chunk;

	public void Show(ItemPackage package, Chunk chunk)
	{
		this.chunk = chunk;
		base.Show();
		// The button mask is turned off only outside the tutorial.
		if (MonoInstance<World>.instance.isTutorial == false)
		{
			buttonMask.active = false;
		}
		MonoInstance<AudioManager>.instance.PlayChestOpen();
		uiChestPackage.Show(package);
		uiChestPlayerPackage.Show(MonoInstance<World>.instance.itemPackage);
	}

	public override void Hide()
	{
		// The close sound plays only when the panel was open.
		if (gameObject.active)
		{
			MonoInstance<AudioManager>.instance.PlayChestClose();
		}
		base.Hide();
	}

	// A slot picked on one side goes to the slot picked next on the other side, whose content comes back.
	public void SelectSlot(UIChestPackage side, int index)
	{
		UIChestPackage other = side == uiChestPackage ? uiChestPlayerPackage : uiChestPackage;
		if (other.currentSelect < 0)
		{
			side.SetSelect(side.currentSelect == index ? -1 : index);
			return;
		}
		ItemPackageEntry from = CopyEntry(other.itemPackage.GetItemPackageEntry(other.currentSelect));
		ItemPackageEntry to = CopyEntry(side.itemPackage.GetItemPackageEntry(index));
		other.itemPackage.SetItemEntry(other.currentSelect, to, false);
		side.itemPackage.SetItemEntry(index, from, false);
		chunk.isBlockDirty = true;
		other.SetSelect(-1);
		side.SetSelect(-1);
		other.RefreshPackage();
		side.RefreshPackage();
		MonoInstance<GameSceneController>.instance.uiPlaying.RefreshShortPackage();
		MonoInstance<GameSceneController>.instance.uiPlaying.ResetSelectItem();
	}

	private static ItemPackageEntry CopyEntry(ItemPackageEntry entry)
	{
		ItemPackageEntry copy = new ItemPackageEntry();
		copy.Clone(entry == null ? ItemPackageEntry.emptyPackageEntry : entry);
		return copy;
	}
}
