using System.Collections.Generic;
using System.Text;
using UnityEngine;

//The world's portals: a Portal core block ringed by eight PortalBase blocks. The key of a portal is its core's position.
//An active portal holds one amethyst ore; the metadata of its ring is 1 so that the ring shows its lit faces.
public class PortalController
{
	private World world;
	private Map map;
	private List<PortalInfo> mainPortals = new List<PortalInfo>();
	private List<PortalInfo> dungeonPortals = new List<PortalInfo>();

	public PortalController(World world, Map map)
	{
		this.world = world;
		this.map = map;
	}

	public int ActivedPortalCount
	{
		get
		{
			int count = 0;
			foreach (PortalInfo info in mainPortals)
			{
				if (info.isActive)
					count++;
			}
			return count;
		}
	}

	public List<PortalInfo> GetPortalList(PortalType type)
	{
		return type == PortalType.Main ? mainPortals : dungeonPortals;
	}

	public void SetDungeonList(List<PortalInfo> dungeons)
	{
		dungeonPortals = dungeons;
	}

	//A dungeon can be entered at its level with its consumable items in the package
	public bool CheckDungeonPortalState(PortalInfo portalInfo)
	{
		DungeonInfo dungeonInfo = ((DungeonPortalInfo)portalInfo).dungeonInfo;
		if (world.player.skillManager.Level < dungeonInfo.levelLimit)
			return false;
		foreach (DungeonInfo.ItemUnion item in dungeonInfo.consumableItems)
		{
			if (!world.itemPackage.IsItemEnough(item.id, item.count))
				return false;
		}
		return true;
	}

	//Called with a portal block's position: a complete ring around a core adds the portal (inactive);
	//a known, complete, inactive portal is activated with an amethyst ore from the package.
	public void TryCreate(Vector3i position)
	{
		Vector3i key;
		if (!FindCore(position, out key) || !IsRingComplete(key))
			return;
		PortalInfo info = FindPortal(key);
		if (info == null)
		{
			mainPortals.Add(new PortalInfo(new StringBuilder("Portal " + (mainPortals.Count + 1), 25), key));
		}
		else if (!info.isActive && world.itemPackage.IsItemEnough(Item.amethystOre.id, 1))
		{
			world.itemPackage.RemoveItem(Item.amethystOre.id, 1);
			SetActive(info, true);
		}
	}

	//Called when a portal block of this type goes at position: a broken ring deactivates the portal, a lost core removes it
	public void Destroy(Vector3i position, BlockType type)
	{
		foreach (PortalInfo info in mainPortals)
		{
			if (info.key.y == position.y && Mathf.Abs(info.key.x - position.x) <= 1 && Mathf.Abs(info.key.z - position.z) <= 1)
			{
				SetActive(info, false);
				if (type == BlockType.Portal)
					mainPortals.Remove(info);
				return;
			}
		}
	}

	//Puts the way back on the boss stage's ground (below its ceiling of air walls), under the player's spawn position; returns its height
	public int CreateBossPortal()
	{
		int x = MathHelper.FastFloor(world.playerSpawnPositionInBossStage.x) + world.centerAxis.x;
		int z = MathHelper.FastFloor(world.playerSpawnPositionInBossStage.z) + world.centerAxis.z;
		int y = map.GetHeight(x, z);
		while (y > 0 && !map.GetBlock(x, y, z).CanDigging())
			y--;
		y++;
		map.SetBlockType(x, y, z, BlockType.PortalBoss);
		return y;
	}

	private PortalInfo FindPortal(Vector3i key)
	{
		foreach (PortalInfo info in mainPortals)
		{
			if (info.key == key)
				return info;
		}
		return null;
	}

	private bool FindCore(Vector3i position, out Vector3i key)
	{
		for (int x = -1; x <= 1; x++)
		{
			for (int z = -1; z <= 1; z++)
			{
				key = new Vector3i(position.x + x, position.y, position.z + z);
				if (map.GetBlockType(key.x, key.y, key.z) == BlockType.Portal)
					return true;
			}
		}
		key = position;
		return false;
	}

	private bool IsRingComplete(Vector3i key)
	{
		for (int x = -1; x <= 1; x++)
		{
			for (int z = -1; z <= 1; z++)
			{
				if ((x != 0 || z != 0) && map.GetBlockType(key.x + x, key.y, key.z + z) != BlockType.PortalBase)
					return false;
			}
		}
		return true;
	}

	private void SetActive(PortalInfo info, bool isActive)
	{
		info.isActive = isActive;
		for (int x = -1; x <= 1; x++)
		{
			for (int z = -1; z <= 1; z++)
			{
				if (map.GetBlockType(info.key.x + x, info.key.y, info.key.z + z) == BlockType.PortalBase)
				{
					map.SetBlockMetaData(info.key.x + x, info.key.y, info.key.z + z, isActive ? 1 : 0);
					map.MarkBlockUpdate(info.key.x + x, info.key.y, info.key.z + z);
				}
			}
		}
	}
}
