/*
 * Tracks armor in five equipment slots, keeping for each slot the item's tool property, a package
 * entry with id, count and durability, and a running defense total that is pushed to
 * uiPlayerStatus. EquipArmor first hands any item already in the slot back to the world item
 * package through UnequipArmor, then checks the new item, copies it in, removes it from the
 * package and swaps the slot's material. ReduceDurability wears down every occupied slot and
 * clears any slot whose count drops to zero.
 */
using UnityEngine;

public class ArmorManager : MonoBehaviour
{
	public NewUIPlayerStatus uiPlayerStatus;

	public EquipMaterialController equipMaterialController;

	/// <summary>
	/// Indexed by slot, parallel to armorPackageEntry; a null entry means nothing is equipped
	/// there.
	/// </summary>
	private ItemToolProperty[] armorProperties;

	private ItemPackageEntry[] armorPackageEntry;

	private int totalArmorDefense;

	private void Awake()
	{
		armorProperties = new ItemToolProperty[5];
		armorPackageEntry = new ItemPackageEntry[5]
		{
			new ItemPackageEntry(0, 0),
			new ItemPackageEntry(0, 0),
			new ItemPackageEntry(0, 0),
			new ItemPackageEntry(0, 0),
			new ItemPackageEntry(0, 0)
		};
		for (int i = 0; i < armorPackageEntry.Length; i++)
		{
			// Each slot starts as a copy of the shared empty entry instead of holding a reference
			// to it, so later Clone calls change only this slot.
			armorPackageEntry[i].Clone(ItemPackageEntry.emptyPackageEntry);
		}
		totalArmorDefense = 0;
	}

	public int GetTotalArmorDefense()
	{
		return totalArmorDefense;
	}

	public ItemToolProperty GetArmorProperty(int index)
	{
		if (index < 0 || index >= armorProperties.Length)
		{
			return null;
		}
		return armorProperties[index];
	}

	public int GetItemId(int index)
	{
		if (index < 0 || index >= armorPackageEntry.Length)
		{
			return -1;
		}
		return armorPackageEntry[index].id;
	}

	public ItemPackageEntry GetPackageEntry(int index)
	{
		if (index < 0 || index >= armorPackageEntry.Length)
		{
			return null;
		}
		return armorPackageEntry[index];
	}

	public void EquipArmor(int index, ItemPackageEntry itemPackageEntry)
	{
		// An occupied slot is emptied first. If the package cannot take the old item back, the
		// method returns and the new item is not equipped.
		if (armorPackageEntry[index].id >= 0 && armorPackageEntry[index].count >= 0 && !UnequipArmor(index))
		{
			return;
		}
		int id = itemPackageEntry.id;
		if (id < 0)
		{
			UnequipArmor(index);
			return;
		}
		if (index >= 0 && index < armorProperties.Length)
		{
			ItemCommonProperty itemProperty = Item.GetItemProperty(id);
			if (itemProperty == null || itemProperty.itemType != ItemType.Armor)
			{
				UnequipArmor(index);
				return;
			}
			// The slot index is an offset from ToolType.Helmet: slot 0 accepts only Helmet, and
			// slot n accepts only the ToolType value n steps after it.
			if ((int)((ItemToolProperty)itemProperty).toolType != (int)ToolType.Helmet + index)
			{
				UnequipArmor(index);
				return;
			}
			ItemToolProperty itemToolProperty = (ItemToolProperty)itemProperty;
			armorProperties[index] = itemToolProperty;
			armorPackageEntry[index].Clone(itemPackageEntry);
			// Defense is added here and subtracted in UnequipArmor, so the total follows whatever
			// set of armor is equipped.
			totalArmorDefense += itemToolProperty.defense;
			uiPlayerStatus.SetDefenseLevel(totalArmorDefense);
			MonoInstance<World>.instance.itemPackage.RemoveItem(itemPackageEntry, itemPackageEntry.count);
			equipMaterialController.ChangeMaterial(index, itemToolProperty.itemMaterial);
		}
	}

	private bool UnequipArmor(int index)
	{
		if (index < 0 || index >= armorProperties.Length || armorPackageEntry[index].id < 0)
		{
			return false;
		}
		int count = armorPackageEntry[index].count;
		// When count is greater than the value AddItem returns, the slot is left untouched and
		// false is returned, so the armor stays equipped rather than being lost.
		if (count > MonoInstance<World>.instance.itemPackage.AddItem(armorPackageEntry[index].id, armorPackageEntry[index].count, armorPackageEntry[index].durability))
		{
			return false;
		}
		if (armorProperties[index] != null)
		{
			totalArmorDefense -= armorProperties[index].defense;
			uiPlayerStatus.SetDefenseLevel(totalArmorDefense);
		}
		armorProperties[index] = null;
		armorPackageEntry[index].Clone(ItemPackageEntry.emptyPackageEntry);
		equipMaterialController.ChangeMaterial(index, ItemMaterial.None);
		return true;
	}

	public void ReduceDurability()
	{
		for (int i = 0; i < armorPackageEntry.Length; i++)
		{
			if (armorPackageEntry[i].id != -1)
			{
				armorPackageEntry[i].ReduceDurability();
				// A worn-out entry loses one from its count. Once the count reaches zero, the slot
				// is cleared through UnequipArmor.
				if (armorPackageEntry[i].durability <= 0)
				{
					armorPackageEntry[i].count--;
				}
				if (armorPackageEntry[i].count <= 0)
				{
					UnequipArmor(i);
				}
			}
		}
	}
}
