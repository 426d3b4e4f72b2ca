/*
 * Plain data holders. PortalInfo stores a portal's name, position key and active flag.
 * DungeonPortalInfo is always active, uses the fixed key (-1,-1,-1) rather than a world position,
 * and carries a DungeonInfo. DungeonInfo describes a dungeon's biome, monster, level limit,
 * required and dropped items, coin reward and status factors.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class PortalInfo
{
    public StringBuilder name;
    public Vector3i key;
    public bool isActive; 
    public PortalInfo(StringBuilder name, Vector3i key)
    {
        this.name = name;
        this.key = key;
        // The two-argument constructor starts the portal inactive.
        isActive = false;
    }
    
    public PortalInfo(StringBuilder name, Vector3i key, bool isActive)
    {
        this.name = name;
        this.key = key;
        this.isActive = isActive;
    }
}

public class DungeonPortalInfo : PortalInfo
{
    public DungeonInfo dungeonInfo;

    public DungeonPortalInfo(StringBuilder name, DungeonInfo dungeonInfo) :
    base(name, new Vector3i(-1, -1, -1), true)
    {
        this.dungeonInfo = dungeonInfo;
    }
}

public class DungeonInfo
{
    /// <summary>
    /// Pairs an item id with a count, as used by consumableItems.
    /// </summary>
    public struct ItemUnion
    {
        public int id;
        public int count;

        public ItemUnion(int id, int count)
        {
            this.id = id; this.count = count;
        }
    }

    public int biomeID;
    public int monsterID;
    public int levelLimit;
    public string description;

    public Color color;

    public List<ItemUnion> consumableItems;
    public List<DropoutUnion> dropoutItems;
    public List<int> uniqueDropoutItemIDs;
    public int coinRewards;

    // status factors
    public float healthRadio;
    public float damageRadio;
    public float defenseRadio;
}
