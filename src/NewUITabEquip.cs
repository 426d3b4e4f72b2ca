/*
 * Runs an equipment tab with two views. When no slot is selected (selectedArmor is -1) it shows a
 * player status panel; when one of the equipped slots is selected it shows a scrolling list of
 * matching armor from the shared package. Clicking a slot goes through SelectArmorType, which
 * picks the view and calls RefreshPackage. Clicking a listed item goes through SelectArmorItem,
 * which equips it through armorManager and redraws both the slots and the list. RefreshPackage
 * caches each shown package entry in armorPackageEntry at the same index as its view in
 * armorPackage, so the two arrays must stay index-aligned.
 */
using UnityEngine;

public class NewUITabEquip : NewUITabBase
{
	public NewUIPackage uiPackage;

	public ArmorManager armorManager;

	public UIScrollView itemListView;

	public GameObject ojPlayerStatus;

	public Transform itemFirstPos;

	public Vector2 offset;

	public GameObject armorItemPrefab;

	public UILabel survivedDays;

	public Animation modelAnimation;

	public Renderer shadowRenderer;

	public NewUIItemPackageEntry[] equipedArmor;

	public NewUIItemPackageEntry[] armorPackage;

	private int selectedArmor;

	/// <summary>
	/// Package entries behind the list views, indexed like armorPackage; unused positions hold
	/// emptyPackageEntry.
	/// </summary>
	private ItemPackageEntry[] armorPackageEntry;

	private void Awake()
	{
		this.armorPackageEntry = new ItemPackageEntry[]
		{
			ItemPackageEntry.emptyPackageEntry,
			ItemPackageEntry.emptyPackageEntry,
			ItemPackageEntry.emptyPackageEntry,
			ItemPackageEntry.emptyPackageEntry,
			ItemPackageEntry.emptyPackageEntry,
			ItemPackageEntry.emptyPackageEntry,
			ItemPackageEntry.emptyPackageEntry,
			ItemPackageEntry.emptyPackageEntry
		};
		// -1 means no slot is selected and the status panel is shown.
		this.selectedArmor = -1;
	}

	public override void Show()
	{
		base.Show();
		// -1 is an int literal, so this calls the private int overload, which opens the status
		// panel without playing the button sound.
		this.SelectArmorType(-1);
		this.RefreshEquiped();
	}

	/// <summary>
	/// Grows the list views to at least count and never shrinks them. Views beyond the current ones
	/// are created under the scroll view and given a reference to this tab through
	/// UIEquipArmorSelectEvent.
	/// </summary>
	private void InstanceItems(int count)
	{
		if (this.armorPackageEntry.Length < count)
		{
			// The replacement array starts out null-filled; RefreshPackage rewrites the positions
			// it uses right after calling this.
			this.armorPackageEntry = new ItemPackageEntry[count];
		}
		if (this.armorPackage.Length >= count)
		{
			return;
		}
		NewUIItemPackageEntry[] newEntrys = new NewUIItemPackageEntry[count];
		for (int i = 0; i < this.armorPackage.Length; i++)
		{
			newEntrys[i] = this.armorPackage[i];
		}
		for (int j = this.armorPackage.Length; j < count; j++)
		{
			GameObject entryObject = NGUITools.AddChild(this.itemListView.gameObject, this.armorItemPrefab);
			// Two columns: even j goes in the first and odd j in the second, with one row per
			// pair. For example, j = 5 gives column 1, row 2, so the offset is (offset.x, 2 *
			// offset.y).
			entryObject.transform.localPosition = this.itemFirstPos.localPosition + new Vector3(this.offset.x * (j % 2), this.offset.y * (j / 2), 0f);
			NewUIItemPackageEntry entry = entryObject.GetComponent<NewUIItemPackageEntry>();
			newEntrys[j] = entry;
			entry.imgBack.GetComponent<UIEquipArmorSelectEvent>().uiTabEquip = this;
		}
		this.armorPackage = newEntrys;
	}

	/// <summary>
	/// Button handler for an equipped slot that maps the clicked view to its slot index. A view not
	/// in equipedArmor does nothing beyond the sound.
	/// </summary>
	public void SelectArmorType(NewUIItemPackageEntry itemEntry)
	{
		MonoInstance<AudioManager>.instance.PlayButtonSound();
		for (int i = 0; i < this.equipedArmor.Length; i++)
		{
			if (this.equipedArmor[i] == itemEntry)
			{
				this.SelectArmorType(i);
				return;
			}
		}
	}

	public void ShowPlayerStatus()
	{
		this.SelectArmorType(-1);
	}

	/// <summary>
	/// Indexes equipedArmor with selectedArmor, so it expects a slot to be selected; the list view
	/// is active only while one is.
	/// </summary>
	public void SelectArmorItem(NewUIItemPackageEntry itemEntry)
	{
		MonoInstance<AudioManager>.instance.PlayButtonSound();
		for (int i = 0; i < this.armorPackage.Length; i++)
		{
			if (this.armorPackage[i] == itemEntry)
			{
				// The slot icon is set before EquipArmor. An entry with id -1 is still passed to
				// EquipArmor, and RefreshEquiped then hides the slot if the manager reports id -1.
				if (this.armorPackageEntry[i].id != -1)
				{
					this.equipedArmor[this.selectedArmor].imgBt.spriteName = MonoInstance<UIItemIconFactory>.instance.spriteNames[this.armorPackageEntry[i].id];
					this.equipedArmor[this.selectedArmor].Show();
				}
				this.armorManager.EquipArmor(this.selectedArmor, this.armorPackageEntry[i]);
				this.RefreshEquiped();
				this.RefreshPackage();
				break;
			}
		}
	}

	/// <summary>
	/// Syncs every slot view with armorManager. A slot whose item id is -1 is hidden; otherwise it
	/// gets the item's icon and a durability bar.
	/// </summary>
	private void RefreshEquiped()
	{
		for (int i = 0; i < this.equipedArmor.Length; i++)
		{
			if (this.armorManager.GetItemId(i) == -1)
			{
				this.equipedArmor[i].Hide();
			}
			else
			{
				ItemPackageEntry packageEntry = this.armorManager.GetPackageEntry(i);
				if (packageEntry != null && packageEntry.id >= 0)
				{
					this.equipedArmor[i].imgBt.spriteName = MonoInstance<UIItemIconFactory>.instance.spriteNames[packageEntry.id];
				}
				// Full durability, or maxDurability 0, hides the bar. For example, 30 of 120 shows
				// a bar at 0.25.
				if (packageEntry != null && packageEntry.maxDurability > 0 && packageEntry.maxDurability != packageEntry.durability)
				{
					this.equipedArmor[i].durabilityBar.Show();
					this.equipedArmor[i].durabilityBar.SetDurability((float)packageEntry.durability / packageEntry.maxDurability);
				}
				else
				{
					this.equipedArmor[i].durabilityBar.Hide();
				}
			}
		}
	}

	/// <summary>
	/// Makes two passes over the shared package. The first counts armor matching the selected slot
	/// to size the views; the second fills views in package order.
	/// </summary>
	private void RefreshPackage()
	{
		int armorCount = 0;
		for (int i = 0; i < this.uiPackage.itemPackage.currentCapacity; i++)
		{
			ItemPackageEntry itemPackageEntry = this.uiPackage.itemPackage.GetItemPackageEntry(i);
			if (itemPackageEntry != null)
			{
				ItemCommonProperty itemProperty = Item.GetItemProperty(itemPackageEntry.id);
				if (itemProperty != null && itemProperty.itemType == ItemType.Armor)
				{
					ItemToolProperty itemToolProperty = itemProperty as ItemToolProperty;
					// The slot index is an offset from ToolType.Helmet, so slot 0 lists helmets
					// and slot n lists the tool type n values after it. Armor properties are read
					// as ItemToolProperty.
					if ((int)itemToolProperty.toolType == (int)ToolType.Helmet + this.selectedArmor)
					{
						armorCount++;
					}
				}
			}
		}
		// InstanceItems only grows the views, so when fewer items match than there are views, the
		// extras are hidden in the last loop.
		if (armorCount != this.armorPackage.Length)
		{
			this.InstanceItems(armorCount);
		}
		int shownCount = 0;
		int j;
		for (j = 0; j < this.uiPackage.itemPackage.currentCapacity; j++)
		{
			if (shownCount >= this.armorPackage.Length)
			{
				break;
			}
			ItemPackageEntry itemPackageEntry = this.uiPackage.itemPackage.GetItemPackageEntry(j);
			if (itemPackageEntry != null)
			{
				ItemCommonProperty itemProperty = Item.GetItemProperty(itemPackageEntry.id);
				if (itemProperty != null && itemProperty.itemType == ItemType.Armor)
				{
					ItemToolProperty itemToolProperty = itemProperty as ItemToolProperty;
					if ((int)itemToolProperty.toolType == (int)ToolType.Helmet + this.selectedArmor)
					{
						this.armorPackage[shownCount].ShowAll();
						this.armorPackage[shownCount].Show();
						this.armorPackage[shownCount].imgBt.spriteName = MonoInstance<UIItemIconFactory>.instance.spriteNames[itemPackageEntry.id];
						this.armorPackage[shownCount].txtNum.text = itemPackageEntry.count.ToString();
						if (itemPackageEntry.maxDurability > 0 && itemPackageEntry.maxDurability != itemPackageEntry.durability)
						{
							this.armorPackage[shownCount].durabilityBar.Show();
							this.armorPackage[shownCount].durabilityBar.SetDurability((float)itemPackageEntry.durability / itemPackageEntry.maxDurability);
						}
						else
						{
							this.armorPackage[shownCount].durabilityBar.Hide();
						}
						this.armorPackageEntry[shownCount] = itemPackageEntry;
						shownCount++;
					}
				}
			}
			else
			{
				// An empty package slot resets the next cache position; a later match that fills
				// that view overwrites it.
				this.armorPackageEntry[shownCount] = ItemPackageEntry.emptyPackageEntry;
			}
		}
		for (int i = shownCount; i < this.armorPackage.Length; i++)
		{
			// Views below index 8 use Hide and later ones use HideAll; ShowAll above undoes either
			// when a view is reused.
			if (i < 8)
			{
				this.armorPackage[i].Hide();
			}
			else
			{
				this.armorPackage[i].HideAll();
			}
			this.armorPackageEntry[i] = ItemPackageEntry.emptyPackageEntry;
		}
	}

	/// <summary>
	/// A negative index shows the status panel and clears the slot highlight. A non-negative index
	/// shows the list for that slot, and picking the already selected slot again unequips it.
	/// </summary>
	private void SelectArmorType(int index)
	{
		if (index < 0)
		{
			NGUITools.SetActive(this.ojPlayerStatus, true);
			base.uiPanel.RebuildAllDrawCalls();
			this.survivedDays.text = MonoInstance<World>.instance.GetSurvivedDays().ToString();
			NGUITools.SetActive(this.itemListView.gameObject, false);
			if (this.selectedArmor >= 0)
			{
				this.equipedArmor[this.selectedArmor].SetUnselected();
			}
			this.selectedArmor = index;
			// The model animation and shadow are enabled only when GlobalData.mapSizeLevel is
			// above 0.
			if (GlobalData.mapSizeLevel > 0)
			{
				this.modelAnimation.Play();
				this.shadowRenderer.enabled = true;
			}
		}
		else
		{
			NGUITools.SetActive(this.ojPlayerStatus, false);
			NGUITools.SetActive(this.itemListView.gameObject, true);
			this.itemListView.ResetPosition();
			if (this.selectedArmor != index)
			{
				this.equipedArmor[index].SetSelected();
				if (this.selectedArmor >= 0)
				{
					this.equipedArmor[this.selectedArmor].SetUnselected();
				}
			}
			else
			{
				// A second click on the selected slot equips the empty entry, clearing that slot.
				this.armorManager.EquipArmor(this.selectedArmor, ItemPackageEntry.emptyPackageEntry);
				this.RefreshEquiped();
			}
			this.selectedArmor = index;
			this.RefreshPackage();
		}
	}
}
