/*
 * Holds one package slot: item id, stack count and durability; emptyPackageEntry is a single
 * shared entry with -1 in id, count and durability.
 */
using UnityEngine;

public class ItemPackageEntry
{
	public int id;
	public int count;
	public int durability;
	public int maxDurability;
	
	public ItemPackageEntry() {}
	public ItemPackageEntry(int id, int count) { this.id = id; this.count = count; }
	public ItemPackageEntry(int id, int count, int durability) : this(id, count) { this.durability = durability; }

	public static readonly ItemPackageEntry emptyPackageEntry = new ItemPackageEntry(-1, -1, -1);

	public void ReduceDurability()
	{
		// Durability stops at zero rather than going negative.
		durability = Mathf.Max(durability - 1, 0);
	}
	
	public void Clone(ItemPackageEntry other)
	{
		this.id = other.id;
		this.count = other.count;
		this.durability = other.durability;
		this.maxDurability = other.maxDurability;
	}
}
