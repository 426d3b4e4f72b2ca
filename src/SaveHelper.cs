/*
 * Saves and loads a world as three NBT files in its folder: world state, player state and tile
 * entities. Each Save method builds a named compound from live objects and WriteFile replaces the
 * file. Each Load method reads it back through ReadFile and pushes the values into the same
 * objects, so every tag name and type a Load reads must be one its Save writes. When the player or
 * tile-entity file is missing, the game state is seeded from the tutorial's shipped map instead,
 * which yields no rows outside a tutorial. Init must run first, since every path starts from
 * savePathRoot or tutorialSavePathRoot.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using LibNbt;
using LibNbt.Tags;
using UnityEngine;

public class SaveHelper
{
	private const string WORLD_FILE_NAME = "world.dat";
	private const string PLAYER_FILE_NAME = "player.dat";
	private const string TILE_ENTITIES_FILE_NAME = "tileEntities.dat";

	/// <summary>
	/// Set by Init and used as path prefixes, so both end in a slash.
	/// </summary>
	public static string savePathRoot;
	public static string tutorialSavePathRoot;

	public static void Init()
	{
		// Application.persistentDataPath is Unity's per-app writable folder. Only the worlds' root
		// is created here; each world's own folder is created by CreateWorldFolder.
		savePathRoot = Application.persistentDataPath + "/World/";
		tutorialSavePathRoot = Application.persistentDataPath + "/";
		Directory.CreateDirectory(savePathRoot);
	}

	// the folder of a world, as ChunkProvider places its regions: tutorials apart from the worlds
	private static string GetWorldFolder(int worldID)
	{
		// Example: world 3 is savePathRoot + "3/" normally, and tutorialSavePathRoot +
		// "Tutorial3/" in a tutorial.
		if (GlobalData.isTutorial)
		{
			return tutorialSavePathRoot + "Tutorial" + worldID.ToString() + "/";
		}
		return savePathRoot + worldID.ToString() + "/";
	}

	public static void CreateWorldFolder(int worldID)
	{
		// Directory.CreateDirectory also creates the world folder above Region/, which WriteFile
		// needs, because File.Create does not create missing folders.
		Directory.CreateDirectory(GetWorldFolder(worldID) + "Region/");
	}

	private static NbtCompound ReadFile(string fileName)
	{
		// The folder comes from GlobalData.worldID and isTutorial, not from a parameter, so both
		// must be set before any Load or Save.
		string path = GetWorldFolder(GlobalData.worldID) + fileName;
		if (!File.Exists(path))
		{
			return null;
		}
		using (FileStream stream = File.OpenRead(path))
		{
			NbtCompound data = new NbtCompound();
			// The first byte of the file must be the compound tag type. ReadTag then reads the
			// rest of the root compound. Anything else is logged and treated like a missing file.
			if (stream.ReadByte() != (int)NbtTagType.TAG_Compound)
			{
				Debug.LogError("Save data is damaged: " + path);
				return null;
			}
			data.ReadTag(stream);
			return data;
		}
	}

	private static void WriteFile(string fileName, NbtCompound data)
	{
		// File.Create truncates any earlier save, so each Save rewrites its whole file.
		using (FileStream stream = File.Create(GetWorldFolder(GlobalData.worldID) + fileName))
		{
			data.WriteTag(stream);
		}
	}

	private static int GetInt(NbtCompound data, string name)
	{
		// No default is supplied for a tag the file lacks, so each name read here must have been
		// written by the matching Save.
		return data.Get<NbtInt>(name).Value;
	}

	private static float GetFloat(NbtCompound data, string name)
	{
		return data.Get<NbtFloat>(name).Value;
	}

	#region World: seed, time, base camp, missions, tamed mounts
	public static void LoadWorldData(World world)
	{
		NbtCompound data = ReadFile(WORLD_FILE_NAME);
		if (data == null)
		{
			return;
		}
		GlobalData.seed = GetInt(data, "seed");
		world.timeTicks = GetInt(data, "timeTicks");
		// Booleans are stored as ints: nonzero reads as true, matching the 1 or 0 that
		// SaveWorldData writes.
		world.isBaseCampGenerated = GetInt(data, "baseCampGenerated") != 0;

		List<MissionProgressUnion> missions = new List<MissionProgressUnion>();
		foreach (NbtTag tag in data.Get<NbtList>("missions").Tags)
		{
			NbtCompound mission = (NbtCompound)tag;
			missions.Add(new MissionProgressUnion(GetInt(mission, "id"), GetInt(mission, "progress")));
		}
		MonoInstance<MissionController>.instance.SetMissionProgress(missions);

		// Tags are fetched by name, so reading selectedMount before the mounts works even though
		// SaveWorldData writes it after them.
		world.tamedEntityManager.selectedEntity = GetInt(data, "selectedMount");
		foreach (NbtTag tag in data.Get<NbtList>("mounts").Tags)
		{
			NbtCompound mount = (NbtCompound)tag;
			world.tamedEntityManager.SetTamedEntity(GetInt(mount, "id"), GetFloat(mount, "favor"), GetInt(mount, "feedItem"),
				GetInt(mount, "feedCount"), GetInt(mount, "feedPercentage"));
		}
	}

	public static void SaveWorldData(World world)
	{
		NbtCompound data = new NbtCompound("world");
		data.Tags.Add(new NbtInt("seed", GlobalData.seed));
		data.Tags.Add(new NbtInt("timeTicks", world.timeTicks));
		data.Tags.Add(new NbtInt("baseCampGenerated", world.isBaseCampGenerated ? 1 : 0));

		// An empty list typed as compounds, so it still has an element type when no mission is
		// saved.
		NbtList missions = new NbtList("missions", new NbtTag[0], NbtTagType.TAG_Compound);
		foreach (MissionProgressUnion progress in MonoInstance<MissionController>.instance.GetMissionProgress())
		{
			NbtCompound mission = new NbtCompound();
			mission.Tags.Add(new NbtInt("id", progress.id));
			mission.Tags.Add(new NbtInt("progress", progress.progress));
			missions.Tags.Add(mission);
		}
		data.Tags.Add(missions);

		NbtList mounts = new NbtList("mounts", new NbtTag[0], NbtTagType.TAG_Compound);
		foreach (TamedEntity entity in world.tamedEntityManager.entitiesCanBeTamed)
		{
			// Only unlocked mounts are written, and null slots are skipped, so only these get
			// SetTamedEntity on load.
			if (entity != null && entity.isUnlocked)
			{
				NbtCompound mount = new NbtCompound();
				mount.Tags.Add(new NbtInt("id", entity.id));
				mount.Tags.Add(new NbtFloat("favor", entity.summoningFavorability));
				mount.Tags.Add(new NbtInt("feedItem", entity.feedController.currentFeedItem));
				mount.Tags.Add(new NbtInt("feedCount", entity.feedController.currentFeedCount));
				mount.Tags.Add(new NbtInt("feedPercentage", entity.feedController.feedPercentage));
				mounts.Tags.Add(mount);
			}
		}
		data.Tags.Add(mounts);
		data.Tags.Add(new NbtInt("selectedMount", world.tamedEntityManager.selectedEntity));

		WriteFile(WORLD_FILE_NAME, data);
	}
	#endregion

	#region Player: position, health, food, package
	public static void LoadPlayerData(EntityPlayer player, ItemPackage itemPackage)
	{
		NbtCompound data = ReadFile(PLAYER_FILE_NAME);
		if (data == null)
		{
			//A tutorial saves nothing: its package and unlocked mounts (with their favour) are the ones its map ships with
			foreach (string[] cols in ReadTutorialMap())
			{
				if (cols[0] == "item")
				{
					// In an item row, column 4 is the item ID and column 5 the count. For example,
					// "item,0,0,0,12,3" adds 3 of item 12.
					itemPackage.AddItem(int.Parse(cols[4]), int.Parse(cols[5]));
				}
				else if (cols[0] == "mount")
				{
					// For a mount row, column 4 is the mount ID and column 5 its favour. The feed
					// item is set to -1 and the feed count and percentage to 0.
					MonoInstance<World>.instance.tamedEntityManager.SetTamedEntity(int.Parse(cols[4]), int.Parse(cols[5]), -1, 0, 0);
				}
			}
			return;
		}
		// The saved position already includes centerAxis (see SavePlayerData), and it becomes the
		// spawn position rather than moving the player.
		MonoInstance<World>.instance.playerSpawnPosition = new Vector3(GetFloat(data, "x"), GetFloat(data, "y"), GetFloat(data, "z"));
		player.SetHealth(GetFloat(data, "health"));
		player.hungerController.Reset(GetInt(data, "foodLevel"), GetFloat(data, "foodSaturation"), GetFloat(data, "foodExhaustion"));
		player.skillManager.experience = GetInt(data, "experience");
		player.skillManager.skillTree.combatSkills.selected = GetInt(data, "combatRoute");
		// One byte per level, with the combat routes first and then the passives, in GetSkills
		// order; this loop must walk the same order as SavePlayerData. Example: two routes of two
		// skills plus two passives make 6 bytes, and Mining is byte 4.
		byte[] levels = data.Get<NbtByteArray>("skills").Value;
		int skill = 0;
		foreach (SkillType type in new[] { SkillType.Combat, SkillType.Passive })
		{
			foreach (Skill learned in player.skillManager.skillTree.GetSkills(type))
			{
				learned.level = levels[skill++];
			}
		}

		//The armour goes on from the still empty package, as the equip tab puts it on
		List<NbtTag> armor = data.Get<NbtList>("armor").Tags;
		// Armor list index i is armor slot i. Entries with id -1, which EntryTag writes for an
		// empty slot, are not added.
		for (int i = 0; i < armor.Count; i++)
		{
			NbtCompound armorTag = (NbtCompound)armor[i];
			if (GetInt(armorTag, "id") >= 0 && itemPackage.AddItem(GetInt(armorTag, "id"), GetInt(armorTag, "count"), GetInt(armorTag, "durability")) > 0)
			{
				// Taking entry 0 works only while the package holds nothing else, so armor must be
				// restored before the inventory below.
				player.armorManager.EquipArmor(i, itemPackage.GetItemPackageEntry(0));
			}
		}

		int capacity = GetInt(data, "capacity");
		// Expand runs until the saved capacity is reached so the inventory slots below exist; a
		// capacity already at or above it is left as is.
		while (itemPackage.currentCapacity < capacity)
		{
			itemPackage.Expand();
		}
		List<NbtTag> entries = data.Get<NbtList>("inventory").Tags;
		// Saved entries beyond the current capacity are not restored. Each slot keeps its saved
		// index.
		for (int i = 0; i < entries.Count && i < itemPackage.currentCapacity; i++)
		{
			NbtCompound entryTag = (NbtCompound)entries[i];
			ItemPackageEntry entry = new ItemPackageEntry(GetInt(entryTag, "id"), GetInt(entryTag, "count"), GetInt(entryTag, "durability"));
			// maxDurability is not a constructor argument, so it is set afterwards.
			entry.maxDurability = GetInt(entryTag, "max");
			itemPackage.SetItemEntry(i, entry, false);
		}
	}

	// The tutorial's map as it ships, Resources/Tutorial<N>.txt: a row for each item of the player's package, block, item in
	// a chest, animal and unlocked mount (kind,x,y,z,id,count); none outside a tutorial
	public static List<string[]> ReadTutorialMap()
	{
		List<string[]> rows = new List<string[]>();
		// Outside a tutorial no resource is loaded and the list is empty. Trim on the whole text
		// and on each line drops the trailing newline and any carriage returns.
		string[] lines = !GlobalData.isTutorial ? new string[0] : (Resources.Load("Tutorial" + GlobalData.worldID) as TextAsset).text.Trim().Split('\n');
		// Row 0 is a header and is skipped.
		for (int i = 1; i < lines.Length; i++)
		{
			rows.Add(lines[i].Trim().Split(','));
		}
		return rows;
	}

	public static void SavePlayerData(EntityPlayer player, ItemPackage itemPackage)
	{
		// The saved position is absolute: centerAxis is added here, so LoadPlayerData can use it
		// as the spawn position directly.
		Vector3 position = player.pos + MonoInstance<World>.instance.centerAxis;
		NbtCompound data = new NbtCompound("player");
		data.Tags.Add(new NbtFloat("x", position.x));
		data.Tags.Add(new NbtFloat("y", position.y));
		data.Tags.Add(new NbtFloat("z", position.z));
		data.Tags.Add(new NbtFloat("health", player.GetHealth()));
		data.Tags.Add(new NbtInt("foodLevel", player.hungerController.GetFoodLevel()));
		data.Tags.Add(new NbtFloat("foodSaturation", player.hungerController.GetFoodSaturationLevel()));
		data.Tags.Add(new NbtFloat("foodExhaustion", player.hungerController.GetFoodExhuastionLevel()));
		data.Tags.Add(new NbtInt("capacity", itemPackage.currentCapacity));
		data.Tags.Add(new NbtInt("experience", player.skillManager.experience));
		data.Tags.Add(new NbtInt("combatRoute", player.skillManager.skillTree.combatSkills.selected));
		List<byte> levels = new List<byte>();
		foreach (SkillType type in new[] { SkillType.Combat, SkillType.Passive })
		{
			foreach (Skill skill in player.skillManager.skillTree.GetSkills(type))
			{
				levels.Add((byte)skill.level);
			}
		}
		data.Tags.Add(new NbtByteArray("skills", levels.ToArray()));

		NbtList inventory = new NbtList("inventory", new NbtTag[0], NbtTagType.TAG_Compound);
		// Every slot up to the capacity is written, empty ones included, so slot indexes survive
		// the round trip.
		for (int i = 0; i < itemPackage.currentCapacity; i++)
		{
			inventory.Tags.Add(EntryTag(itemPackage.GetItemPackageEntry(i)));
		}
		data.Tags.Add(inventory);
		NbtList armor = new NbtList("armor", new NbtTag[0], NbtTagType.TAG_Compound);
		// Armor is written from slot 0 until the first slot for which GetPackageEntry returns
		// null.
		for (int i = 0; player.armorManager.GetPackageEntry(i) != null; i++)
		{
			armor.Tags.Add(EntryTag(player.armorManager.GetPackageEntry(i)));
		}
		data.Tags.Add(armor);

		WriteFile(PLAYER_FILE_NAME, data);
	}

	private static NbtCompound EntryTag(ItemPackageEntry entry)
	{
		NbtCompound entryTag = new NbtCompound("entry");
		// A null entry is written as -1 in all four fields.
		entryTag.Tags.Add(new NbtInt("id", entry == null ? -1 : entry.id));
		entryTag.Tags.Add(new NbtInt("count", entry == null ? -1 : entry.count));
		entryTag.Tags.Add(new NbtInt("durability", entry == null ? -1 : entry.durability));
		entryTag.Tags.Add(new NbtInt("max", entry == null ? -1 : entry.maxDurability));
		return entryTag;
	}
	#endregion

	#region Tile entities: furnaces and ovens, portals
	public static void LoadTileEntities(ItemConverterController converterController, PortalController portalController)
	{
		NbtCompound data = ReadFile(TILE_ENTITIES_FILE_NAME);
		if (data == null)
		{
			//A tutorial saves nothing: its portals are the active ones its map ships with, one at each core (Portal block row)
			foreach (string[] cols in ReadTutorialMap())
			{
				// A block row whose ID column is the Portal block type marks a core. Each becomes
				// an active portal named by its order: "Portal 1", "Portal 2" and so on.
				if (cols[0] == "block" && cols[4] == ((int)BlockType.Portal).ToString())
				{
					portalController.GetPortalList(PortalType.Main).Add(new PortalInfo(new StringBuilder("Portal " + (portalController.GetPortalList(PortalType.Main).Count + 1)),
						new Vector3i(int.Parse(cols[1]), int.Parse(cols[2]), int.Parse(cols[3])), true));
				}
			}
			return;
		}
		foreach (NbtTag tag in data.Get<NbtList>("converters").Tags)
		{
			NbtCompound converterTag = (NbtCompound)tag;
			Vector3i pos = new Vector3i(GetInt(converterTag, "x"), GetInt(converterTag, "y"), GetInt(converterTag, "z"));
			// Register comes first so that GetItemConverterByPos finds a converter to fill.
			converterController.Register(pos);
			ItemTimedConverter converter = converterController.GetItemConverterByPos(pos);
			int queueCount = GetInt(converterTag, "queueCount");
			// Queues are added one at a time up to the saved count; a converter that already has
			// as many keeps them.
			while (converter.GetActivedQueueCount() < queueCount)
			{
				converter.AddActivedQueueCount();
			}
			converter.energyItemId = GetInt(converterTag, "energyItem");
			converter.energyCount = GetInt(converterTag, "energyCount");
			converter.leftEnergy = GetInt(converterTag, "leftEnergy");
			foreach (NbtTag bundleTag in converterTag.Get<NbtList>("bundles").Tags)
			{
				NbtCompound bundleData = (NbtCompound)bundleTag;
				// Each bundle is rebuilt from its compound ID through CompundTable and then given
				// its saved progress.
				CompoundBundle bundle = new CompoundBundle(CompundTable.GetCompund(GetInt(bundleData, "compound")));
				bundle.count = GetInt(bundleData, "count");
				bundle.finished = GetInt(bundleData, "finished");
				bundle.percentage = GetInt(bundleData, "percentage");
				converter.AddCompoundBundle(bundle);
			}
		}

		// The loaded portals are appended to the controller's current main list.
		List<PortalInfo> portals = portalController.GetPortalList(PortalType.Main);
		foreach (NbtTag tag in data.Get<NbtList>("portals").Tags)
		{
			NbtCompound portalTag = (NbtCompound)tag;
			// Names are stored as UTF-8 bytes and rebuilt into a StringBuilder.
			portals.Add(new PortalInfo(new StringBuilder(Encoding.UTF8.GetString(portalTag.Get<NbtByteArray>("name").Value)),
				new Vector3i(GetInt(portalTag, "x"), GetInt(portalTag, "y"), GetInt(portalTag, "z")), GetInt(portalTag, "active") != 0));
		}
	}

	public static void SaveTileEntities(ItemConverterController converterController, PortalController portalController)
	{
		NbtCompound data = new NbtCompound("tileEntities");

		NbtList converters = new NbtList("converters", new NbtTag[0], NbtTagType.TAG_Compound);
		foreach (ItemTimedConverter converter in converterController.GetConverters())
		{
			// Converters that no longer exist are skipped, so LoadTileEntities does not restore
			// them.
			if (!converter.IsConverterExist())
			{
				continue;
			}
			Vector3i pos = converter.GetPosition();
			NbtCompound converterTag = new NbtCompound();
			converterTag.Tags.Add(new NbtInt("x", pos.x));
			converterTag.Tags.Add(new NbtInt("y", pos.y));
			converterTag.Tags.Add(new NbtInt("z", pos.z));
			converterTag.Tags.Add(new NbtInt("queueCount", converter.GetActivedQueueCount()));
			converterTag.Tags.Add(new NbtInt("energyItem", converter.energyItemId));
			converterTag.Tags.Add(new NbtInt("energyCount", converter.energyCount));
			converterTag.Tags.Add(new NbtInt("leftEnergy", converter.leftEnergy));
			NbtList bundles = new NbtList("bundles", new NbtTag[0], NbtTagType.TAG_Compound);
			foreach (CompoundBundle bundle in converter.GetCurrentCompounds())
			{
				NbtCompound bundleTag = new NbtCompound();
				bundleTag.Tags.Add(new NbtInt("compound", bundle.compound.id));
				bundleTag.Tags.Add(new NbtInt("count", bundle.count));
				bundleTag.Tags.Add(new NbtInt("finished", bundle.finished));
				bundleTag.Tags.Add(new NbtInt("percentage", bundle.percentage));
				bundles.Tags.Add(bundleTag);
			}
			converterTag.Tags.Add(bundles);
			converters.Tags.Add(converterTag);
		}
		data.Tags.Add(converters);

		NbtList portals = new NbtList("portals", new NbtTag[0], NbtTagType.TAG_Compound);
		// Only the main list is written; dungeon portals are not saved here.
		foreach (PortalInfo portal in portalController.GetPortalList(PortalType.Main))
		{
			NbtCompound portalTag = new NbtCompound();
			portalTag.Tags.Add(new NbtByteArray("name", Encoding.UTF8.GetBytes(portal.name.ToString())));
			portalTag.Tags.Add(new NbtInt("x", portal.key.x));
			portalTag.Tags.Add(new NbtInt("y", portal.key.y));
			portalTag.Tags.Add(new NbtInt("z", portal.key.z));
			portalTag.Tags.Add(new NbtInt("active", portal.isActive ? 1 : 0));
			portals.Tags.Add(portalTag);
		}
		data.Tags.Add(portals);

		WriteFile(TILE_ENTITIES_FILE_NAME, data);
	}
	#endregion
}
