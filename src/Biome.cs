/*
 * Each static biome registers itself in biomeList at its id from the constructor, so initialising
 * the statics fills the table for ids 0 to 10. A biome gives the block id for each depth of a
 * surface column through GetSurfaceBlock and runs its decorators over a chunk in list order
 * through Populate. It also returns its animal or monster spawn list for an entity type. Names,
 * spawn entries and ore generators are added after construction, so those lists fill at runtime.
 */
using System.Collections.Generic;
using UnityEngine;

// A kind of land: its surface blocks, its decorations and ores, and the animals and monsters that spawn in it.
// Names, spawn groups and ores come from the Biome_* files (BiomeFileReader).
public class Biome
{
    /// <summary>
    /// Ids must be below 11, the size of this table.
    /// </summary>
    public static Biome[] biomeList = new Biome[11];

    /// <summary>
    /// Decorators run in the order given here, after any ore generators that are later inserted in
    /// front of them.
    /// </summary>
    public static Biome plain = new Biome(0, Block.grassland, Block.dirt, Block.stone,
        new TreeGenerator(4, 7, 1, 30), new PlantGenerator(BlockType.Grass, 12), new PlantGenerator(BlockType.Flower, 2, 0, 50),
        new PlantGenerator(BlockType.Sunflower, 1, 0, 30), new SugarbeetGenerator(3, 1, 10), new HouseGenerator(3, 4, 10));
    public static Biome forest = new Biome(1, Block.grassland, Block.dirt, Block.stone,
        new TreeGenerator(4, 7, 6, 100), new PlantGenerator(BlockType.Grass, 8), new PlantGenerator(BlockType.Mushroom, 2, 0, 50),
        new PlantGenerator(BlockType.BerryTree, 1, 0, 30), new PlantGenerator(BlockType.Rose, 1, 0, 30));
    public static Biome desert = new Biome(2, Block.sand, Block.sand, Block.sandStone,
        new SandCastleGenerator(5, 3, 10));
    public static Biome snow = new Biome(3, Block.grassland, Block.dirt, Block.stone,
        new ConiferTreeGenerator(3, 3, 1, 30), new SnowHouseGenerator(2, 10));
    public static Biome taiga = new Biome(4, Block.grassland, Block.dirt, Block.stone,
        new ConiferTreeGenerator(3, 4, 4, 100), new PlantGenerator(BlockType.Clove, 1, 0, 30));
    /// <summary>
    /// Biomes built with no decorators get only ores, if any are added.
    /// </summary>
    public static Biome snowMountain = new Biome(5, Block.solidSnow, Block.stone, Block.stone);
    public static Biome sandMountain = new Biome(6, Block.sand, Block.sandStone, Block.sandStone);
    public static Biome mountain = new Biome(7, Block.grassland, Block.dirt, Block.stone,
        new TreeGenerator(4, 6, 1, 20), new PlantGenerator(BlockType.Grass, 6), new PlantGenerator(BlockType.Carnation, 1, 0, 30));
    public static Biome jungle = new Biome(8, Block.grassland, Block.dirt, Block.stone,
        new TreeGenerator(6, 10, 8, 100), new PlantGenerator(BlockType.Grass, 16), new PlantGenerator(BlockType.BerryTree, 2, 0, 50));
    public static Biome river = new Biome(9, Block.sand, Block.sand, Block.stone,
        new RiverBankPlantGenerator(BlockType.Reed, 2, 6, 3, 52, 2, 50), new WaterPlantGenerator(Block.waterLily.blockID, 3, 50));
    public static Biome corroded = new Biome(10, Block.corrodedDirtSurface, Block.corrodedDirt, Block.stone,
        new CorrodedTreeGenerator(5, 4, 2, 80), new LightCorrodedDirtGenerator(2, 50),
        new PlantGenerator(BlockType.LightFlower, 2, 0, 50, true));

    public int id;
    public string name;
    public bool isInited;
    public int monsterSpawnIndex;
    public Color woodColor = Color.white;
    public Color brickColor = Color.white;

    private Block topBlock;
    private Block fillerBlock;
    private Block deepBlock;
    private List<DecorationGenerator> decorators = new List<DecorationGenerator>();
    private List<EntityGroupEntry> spawnAnimals = new List<EntityGroupEntry>();
    private List<EntityGroupEntry> spawnMonsters = new List<EntityGroupEntry>();
    /// <summary>
    /// One shared empty list is returned for types without spawns, so callers get an empty list
    /// rather than null.
    /// </summary>
    private static List<EntityGroupEntry> noSpawns = new List<EntityGroupEntry>();

    public Biome(int id, Block topBlock, Block fillerBlock, Block deepBlock, params DecorationGenerator[] decorators)
    {
        this.id = id;
        this.topBlock = topBlock;
        this.fillerBlock = fillerBlock;
        this.deepBlock = deepBlock;
        this.decorators.AddRange(decorators);
        biomeList[id] = this;
    }

    public void SetName(string name)
    {
        this.name = name;
    }

    public void AddSpawnAnimal(EntityGroupEntry entry)
    {
        spawnAnimals.Add(entry);
    }

    public void AddSpawnMonster(EntityGroupEntry entry)
    {
        spawnMonsters.Add(entry);
    }

    // ores go first, so that they only replace the stone the terrain left
    public void AddOreGenerator(OreGenerator generator)
    {
        // Inserting at index 0 means several ore generators run in reverse of the order they were
        // added.
        decorators.Insert(0, generator);
    }

    public List<EntityGroupEntry> GetSpawnListByType(EntityLivingType type)
    {
        if (type == EntityLivingType.Animal)
        {
            return spawnAnimals;
        }
        return type == EntityLivingType.Monster ? spawnMonsters : noSpawns;
    }

    // The block at depth below the surface (0 = the top block); a low caveValue (raised land) shows bare rock.
    public byte GetSurfaceBlock(int depth, float caveValue, int decorationSelect)
    {
        // This test comes before the depth test, so a low cave value gives stone even at the
        // surface.
        if (caveValue < -0.2f)
        {
            return Block.stone.blockID;
        }
        if (depth == 0)
        {
            return topBlock.blockID;
        }
        // Example: decorationSelect 1 gives the filler block at depths 1 to 3 and the deep block
        // from depth 4 on.
        return depth < 3 + decorationSelect ? fillerBlock.blockID : deepBlock.blockID;
    }

    public void Populate(Chunk chunk, System.Random rand)
    {
        // All decorators draw from the same Random in turn, so changing the list order changes
        // what each one draws.
        for (int i = 0; i < decorators.Count; i++)
        {
            decorators[i].Decorate(chunk, rand);
        }
    }

    public Color GetWoodColor()
    {
        return woodColor;
    }

    /// <summary>
    /// The block type is not consulted; every brick gets the same colour.
    /// </summary>
    public Color GetBrickColor(BlockType type)
    {
        return brickColor;
    }
}
