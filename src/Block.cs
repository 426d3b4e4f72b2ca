/*
 * Holds every block kind in a 256-slot static table indexed by block id, together with the shared
 * behaviour that subclasses override. Each static block field registers itself from its
 * constructor as the class initializes; a second block whose id is already taken logs a warning
 * and stays out of the table. Two setup calls follow: InitializeAllBlocks fills empty slots with
 * air, and InitBlockPropertys attaches a BlockProperty to each block by id, which the attribute
 * getters then read. Lookups, placement rules and type predicates work on either a Block instance
 * or a raw BlockType.
 */
using UnityEngine;

public class Block {
    /// <summary>
    /// Equal to the number of byte values, so the (byte)type index used by the constructors and by
    /// IsSolid always lands inside blocks.
    /// </summary>
    public const int MAX_COUNT = 256;
    /// <summary>
    /// Declared ahead of the block fields because static initializers run in textual order and
    /// every Block constructor below writes into this array; placed after them, it would still be
    /// null when the first constructor ran.
    /// </summary>
    public static Block[] blocks = new Block[MAX_COUNT];

    // Predefined block types.
    public static Block air = new BlockAir(BlockType.Air);
    public static Block grassland = new BlockGrassLand(BlockType.GrassLand, DiggingType.Hand);
    public static Block farmland = new BlockFarmLand(BlockType.FarmLand, DiggingType.Hand);
    public static Block dirt = new BlockDirt(BlockType.Dirt, DiggingType.Hand);
    public static Block water = new BlockWater(BlockType.Water);
    public static Block leaves = new BlockLeaves(BlockType.Leaves, DiggingType.Sword);
    public static Block corrodedLeaves = new BlockCorrodedLeaves(BlockType.CorrodedLeaves, DiggingType.Sword);
    public static Block stone = new Block(BlockType.Stone, DiggingType.Pickaxe);
    public static Block redBrick = new BlockBrick(BlockType.RedBrick, DiggingType.Pickaxe);
    public static Block greyBrick = new BlockBrick(BlockType.GreyBrick, DiggingType.Pickaxe);
    public static Block solidSnow = new Block(BlockType.SolidSnow);
    public static Block wood = new BlockWood(BlockType.Wood, DiggingType.None);
    public static Block sand = new BlockSand(BlockType.Sand, DiggingType.Hand);
    public static Block snow = new BlockSnow(BlockType.Snow, DiggingType.Hand);
    public static Block cactus = new BlockCactus(BlockType.Cactus);
    public static Block fence = new BlockFence(BlockType.Fence, DiggingType.None);
    public static Block torch = new BlockTorch(BlockType.Torch, DiggingType.None);
    public static Block ladder = new BlockLadder(BlockType.Ladder, DiggingType.None);
    public static Block wheat = new BlockWheat(BlockType.Wheat);
    /// <summary>
    /// These fields are typed as their subclasses rather than Block, so callers can reach subclass
    /// members on them without a cast.
    /// </summary>
    public static BlockFire fire = new BlockFire(BlockType.Fire);
    public static Block grass = new BlockGrass(BlockType.Grass);
    public static BlockWaterFlow waterFlow = new BlockWaterFlow(BlockType.WaterFlow);
    public static Block waterStill = new BlockWaterStill(BlockType.WaterStill);
    public static Block glass = new BlockGlass(BlockType.Glass, DiggingType.Pickaxe);
    public static BlockLavaFlow lavaFlow = new BlockLavaFlow(BlockType.LavaFlow);
    public static BlockLavaStill lavaStill = new BlockLavaStill(BlockType.LavaStill);
    public static Block bedrock = new Block(BlockType.Bedrock);
    public static Block ice = new Block(BlockType.Ice, DiggingType.Hand);
    public static Block sandStone = new Block(BlockType.Sandstone, DiggingType.Pickaxe);
    public static Block flower = new BlockFlower(BlockType.Flower);
    public static Block mushroom = new BlockFlower(BlockType.Mushroom);
    public static Block waterLily = new BlockWaterLily(BlockType.WaterLily);
    public static Block waterLilyPad = new BlockWaterLilyPad(BlockType.WaterLilyPad);
    public static Block vine = new BlockVine(BlockType.Vine, DiggingType.None);
    public static Block craftingTable = new BlockCraftingTable(BlockType.CraftingTable, DiggingType.None);
    public static Block furnance = new BlockFurnance(BlockType.Furnance, DiggingType.Pickaxe);
    public static Block shop = new BlockShop(BlockType.Shop);
    public static Block portal = new BlockPortal(BlockType.Portal);
    public static Block portalSpace = new BlockPortalSpace(BlockType.PortalSpace);
    public static Block portalBase = new BlockPortalBase(BlockType.PortalBase);
    public static Block portalBoss = new BlockPortalBoss(BlockType.PortalBoss);
    /// <summary>
    /// The ore blocks take an Item id, so reading it here forces Item's static initialization to
    /// run in the middle of Block's.
    /// </summary>
    public static Block magicCrystal = new BlockOre(BlockType.MagicCrystalOre, DiggingType.Pickaxe, Item.magicCrystal.id);
    public static Block darkIron = new BlockOre(BlockType.DarkIronOre, DiggingType.Pickaxe, Item.darkIronOre.id);
    public static Block gold = new BlockOre(BlockType.GoldOre, DiggingType.Pickaxe, Item.goldOre.id);
    public static Block amethyst = new BlockOre(BlockType.AmethystOre, DiggingType.Pickaxe, Item.amethystOre.id);
    public static Block woodDoorTop = new BlockDoorTop(BlockType.WoodDoorTop, DiggingType.None);
    public static Block woodDoor = new BlockDoorBottom(BlockType.WoodDoor, DiggingType.None);
    public static Block ironDoorTop = new BlockDoorTop(BlockType.IronDoorTop, DiggingType.Pickaxe);
    public static Block ironDoor = new BlockDoorBottom(BlockType.IronDoor, DiggingType.Pickaxe);
    public static Block fenceGate = new BlockFenceGate(BlockType.FenceGate, DiggingType.None);
    public static Block woodPlank = new Block(BlockType.WoodPlank, DiggingType.None);
    public static Block bedHead = new BlockBedHead(BlockType.BedHead, DiggingType.None);
    public static Block bedFeet = new BlockBedFeet(BlockType.BedFeet, DiggingType.None);
    public static Block sapling = new BlockSapling(BlockType.Sapling);
    public static Block chest = new BlockChest(BlockType.Chest, DiggingType.None);
    /// <summary>
    /// The oven shares the BlockFurnance class with furnance but has its own id and passes an extra
    /// true argument.
    /// </summary>
    public static Block oven = new BlockFurnance(BlockType.Oven, DiggingType.Pickaxe, true);
    /// <summary>
    /// airWall shares BlockAir, so it also drops nothing, but the property given to it in
    /// InitBlockPropertys makes it collide with entities and not be replaceable, unlike air.
    /// </summary>
    public static Block airWall = new BlockAir(BlockType.AirWall);
    public static Block sugarbeet = new BlockSugarbeet(BlockType.Sugarbeet);
    public static Block berryTree = new BlockBerryTree(BlockType.BerryTree);
    public static Block whiteWood = new BlockColorWood(BlockType.WhiteWood, DiggingType.None);
    public static Block yellowWood = new BlockColorWood(BlockType.YellowWood, DiggingType.None);
    public static Block redWood = new BlockColorWood(BlockType.RedWood, DiggingType.None);
    public static Block greenWood = new BlockColorWood(BlockType.GreenWood, DiggingType.None);
    public static Block blueWood = new BlockColorWood(BlockType.BlueWood, DiggingType.None);
    public static Block purpleWood = new BlockColorWood(BlockType.PurpleWood, DiggingType.None);
    public static Block blackWood = new BlockColorWood(BlockType.BlackWood, DiggingType.None);
    public static Block orangeWood = new BlockColorWood(BlockType.OrangeWood, DiggingType.None);
    public static Block corrodedDirt = new Block(BlockType.CorrodedDirt, DiggingType.Hand);
    public static Block corrodedDirtLight = new Block(BlockType.CorrodedDirtLight, DiggingType.Hand);
    public static Block corrodedDirtSurface = new BlockSurfaceCorrodedDirt(BlockType.CorrodedDirtSurface, DiggingType.Hand);
    public static Block sunflower = new BlockFlower(BlockType.Sunflower);
    public static Block rose = new BlockFlower(BlockType.Rose);
    public static Block clove = new BlockFlower(BlockType.Clove);
    public static Block carnation = new BlockFlower(BlockType.Carnation);
    public static Block reed = new BlockReed(BlockType.Reed);

    public static Block lightFlower = new BlockLightFlower(BlockType.LightFlower);

    /// <summary>
    /// The three hint blocks use the BlockGlass class, yet their properties differ from glass: no
    /// ray check, no entity collision, and replaceable.
    /// </summary>
    public static Block hintPortalBase = new BlockGlass(BlockType.HintPortalBase, DiggingType.Pickaxe);
    public static Block hintPortal = new BlockGlass(BlockType.HintPortal, DiggingType.Pickaxe);
    public static Block hintStone = new BlockGlass(BlockType.HintStone, DiggingType.Pickaxe);

    /// <summary>
    /// blockID doubles as this block's index in blocks; type and material below are enum views over
    /// these two bytes, so an enum value above 255 would be cut to its low byte.
    /// </summary>
    public byte blockID;
    public byte materialID;

    public BlockType type {
        get {
            return (BlockType)blockID;
        }
        set {
            blockID = (byte)value;
        }
    }

    public DiggingType material {
        get {
            return (DiggingType)materialID;
        }
        set {
            materialID = (byte)value;
        }
    }

    /// <summary>
    /// Only the four horizontal unit offsets; up and down are not included.
    /// </summary>
    public static readonly Vector3i[] directions = {
        Vector3i.Forward,
        Vector3i.Back,
        Vector3i.Left,
        Vector3i.Right
    };

    /// <summary>
    /// Null until a BlockProperty constructor runs for this block's id; every attribute getter
    /// dereferences it.
    /// </summary>
    public Block.BlockProperty blockProperty;

    /// <summary>
    /// Leaves material as DiggingType.None. If the id's slot is taken, the new instance keeps its
    /// type but is not registered, so blocks[id] still returns the earlier block and
    /// InitBlockPropertys will never give this instance a property.
    /// </summary>
    public Block(BlockType type) {
        this.type = type;
        this.material = DiggingType.None;
        if (Block.blocks[(byte)type] != null) {
            Debug.LogWarning("already exsit this id block:" + type);
            return;
        }
        Block.blocks[(byte)type] = this;
    }

    /// <summary>
    /// Same registration rule as the one-argument constructor, with material stored as a byte.
    /// </summary>
    public Block(BlockType type, DiggingType material) {
        this.type = type;
        this.material = material;
        if (Block.blocks[(byte)type] != null) {
            Debug.LogWarning("already exsit this id block:" + type);
            return;
        }
        Block.blocks[(byte)type] = this;
    }

    /// <summary>
    /// Per-block settings read by the virtual getters of Block. Defaults: renderAsNormalBlock,
    /// canRayCheck and isCollideWithEntity true, everything else false or zero.
    /// </summary>
    public class BlockProperty {
        public bool isOpaqueCube;
        public bool renderAsNormalBlock = true;
        public bool hasColor = false;
        public float selfLight = 0f;
        public float blockHardness;
        public bool canBurn;
        public bool canRayCheck = true;
        public bool isCollideWithEntity = true;
        public bool isReplaceable;
        public bool isTranslucent;
        public bool isLiquid;
        public bool isSolid;
        public bool needSpecifiedTool;
        public bool needUpdateTick;
        public int exp;

        /// <summary>
        /// Attaches this property to whatever Block sits at blocks[blockId]. Before
        /// InitializeAllBlocks an unregistered id throws NullReferenceException; after it, that
        /// slot holds air, so the property would replace air's.
        /// </summary>
        public BlockProperty(int blockId) {
            Block.blocks[blockId].blockProperty = this;
        }

        /// <summary>
        /// Note the argument order: hardness comes second, then renderAsNormalBlock, canRayCheck,
        /// isCollideWithEntity, isReplaceable, needSpecifiedTool, canBurn, exp, hasColor.
        /// isOpaqueCube, selfLight, isTranslucent, isLiquid, isSolid and needUpdateTick are left at
        /// their field defaults.
        /// </summary>
        public BlockProperty(int blockId, float blockHardness,
                             bool renderAsNormalBlock, bool canRayCheck, bool isCollideWithEntity,
                             bool isReplaceable, bool needSpecifiedTool, bool canBurn, int exp, bool hasColor) : this(blockId) {
            this.renderAsNormalBlock = renderAsNormalBlock;
            this.blockHardness = blockHardness;
            this.canRayCheck = canRayCheck;
            this.isCollideWithEntity = isCollideWithEntity;
            this.isReplaceable = isReplaceable;
            this.needSpecifiedTool = needSpecifiedTool;
            this.canBurn = canBurn;
            this.exp = exp;
            this.hasColor = hasColor;
        }

        public void SetHardness(float hardness) {
            this.blockHardness = hardness;
        }

        public void SetExperience(int experience) {
            this.exp = experience;
        }
    }

    #region Should be Renewed

    /// <summary>
    /// Replaces every null slot with air, so any byte id resolves to a Block. Blocks constructed
    /// after this call find their slot taken and are not registered.
    /// </summary>
    public static void InitializeAllBlocks() {
        for (int i = 0; i < MAX_COUNT; i++) {
            if (blocks[i] == null) {
                blocks[i] = air;
            }
        }
    }

    /// <summary>
    /// Each constructor call attaches itself to its block, so the results need no storing. Example,
    /// stone: hardness 1.5, renders as a normal block, ray check and entity collision true, not
    /// replaceable, needSpecifiedTool true, cannot burn, 0 experience, no color. Must run after the
    /// block fields exist, since it reads their blockID.
    /// </summary>
    public static void InitBlockPropertys() {
        // air and airWall differ only in entity collision and replaceability.
        new BlockProperty(air.blockID, 100f, false, false, false, true, false, false, 0, false);
        new BlockProperty(airWall.blockID, 100f, false, false, true, false, false, false, 0, false);

        new BlockProperty(grassland.blockID, 0.5f, true, true, true, false, false, false, 0, false);
        new BlockProperty(farmland.blockID, 0.5f, true, true, true, false, false, false, 0, false);
        new BlockProperty(dirt.blockID, 0.5f, true, true, true, false, false, false, 0, false);
        new BlockProperty(water.blockID, 100f, false, false, false, true, false, false, 0, false);

        new BlockProperty(leaves.blockID, 0.2f, true, true, true, false, true, true, 0, true);
        new BlockProperty(corrodedLeaves.blockID, 0.2f, true, true, true, false, true, true, 0, true);
        new BlockProperty(stone.blockID, 1.5f, true, true, true, false, true, false, 0, false);
        new BlockProperty(redBrick.blockID, 1.5f, true, true, true, false, false, false, 0, true);
        new BlockProperty(greyBrick.blockID, 1.5f, true, true, true, false, false, false, 0, true);

        new BlockProperty(wood.blockID, 2f, true, true, true, false, false, true, 0, true);
        new BlockProperty(woodPlank.blockID, 2f, true, true, true, false, false, true, 0, false);

        new BlockProperty(sand.blockID, 0.5f, true, true, true, false, false, false, 0, false);
        // snow is replaceable and neither renders as a normal block nor collides, while solidSnow
        // below is a full collidable block with the same 0.2 hardness.
        new BlockProperty(snow.blockID, 0.2f, false, true, false, true, false, false, 0, false);
        new BlockProperty(solidSnow.blockID, 0.2f, true, true, true, false, false, false, 0, false);
        new BlockProperty(cactus.blockID, 0.4f, true, true, true, false, false, false, 0, false);
        new BlockProperty(fence.blockID, 2f, false, true, true, false, false, true, 0, false);
        new BlockProperty(torch.blockID, 0f, false, true, false, false, false, false, 0, false);
        new BlockProperty(ladder.blockID, 0.4f, false, true, false, false, false, false, 0, false);
        new BlockProperty(wheat.blockID, 0f, false, true, false, false, false, false, 0, false);
        new BlockProperty(fire.blockID, 0f, false, false, false, true, false, false, 0, false);

        new BlockProperty(grass.blockID, 0f, false, true, false, true, false, true, 0, false);

        new BlockProperty(waterFlow.blockID, 100f, false, false, false, true, false, false, 0, false);
        new BlockProperty(waterStill.blockID, 100f, false, false, false, true, false, false, 0, false);
        new BlockProperty(glass.blockID, 0.3f, false, true, true, false, false, false, 0, false);

        new BlockProperty(lavaFlow.blockID, 100f, false, false, false, true, false, false, 0, false);
        new BlockProperty(lavaStill.blockID, 100f, false, false, false, true, false, false, 0, false);
        // bedrock, shop and portalBoss are the only entries with hardness -1.
        new BlockProperty(bedrock.blockID, -1f, true, true, true, false, false, false, 0, false);
        new BlockProperty(ice.blockID, 0.5f, true, true, true, false, false, false, 0, false);
        new BlockProperty(sandStone.blockID, 0.8f, true, true, true, false, false, false, 0, false);
        new BlockProperty(flower.blockID, 0f, false, true, false, false, false, false, 0, false);
        new BlockProperty(mushroom.blockID, 0f, false, true, false, false, false, false, 0, false);
        new BlockProperty(waterLily.blockID, 0f, false, true, false, false, false, false, 0, false);
        new BlockProperty(waterLilyPad.blockID, 0f, false, true, true, false, false, false, 0, false);
        new BlockProperty(vine.blockID, 0.2f, false, true, false, true, false, true, 0, false);

        new BlockProperty(craftingTable.blockID, 2.5f, true, true, true, false, false, true, 0, false);
        new BlockProperty(furnance.blockID, 3.5f, true, true, true, false, false, false, 0, false);
        new BlockProperty(shop.blockID, -1f, true, true, true, false, false, false, 0, false);

        new BlockProperty(magicCrystal.blockID, 3.5f, true, true, true, false, true, false, 0, false);
        new BlockProperty(darkIron.blockID, 3.5f, true, true, true, false, true, false, 0, false);
        new BlockProperty(gold.blockID, 3.5f, true, true, true, false, true, false, 0, false);
        new BlockProperty(amethyst.blockID, 3.5f, true, true, true, false, true, false, 0, false);

        new BlockProperty(portal.blockID, 1f, true, true, true, false, false, false, 0, false);
        new BlockProperty(portalSpace.blockID, 100f, false, false, false, false, false, false, 0, false);
        new BlockProperty(portalBase.blockID, 1f, true, true, true, false, false, false, 0, false);
        new BlockProperty(portalBoss.blockID, -1f, true, true, true, false, false, false, 0, false);

        new BlockProperty(woodDoorTop.blockID, 2f, false, true, true, false, false, true, 0, false);
        new BlockProperty(woodDoor.blockID, 2f, false, true, true, false, false, true, 0, false);
        new BlockProperty(ironDoorTop.blockID, 2f, false, true, true, false, false, true, 0, false);
        new BlockProperty(ironDoor.blockID, 2f, false, true, true, false, false, true, 0, false);
        new BlockProperty(fenceGate.blockID, 2f, false, true, true, false, false, true, 0, false);

        new BlockProperty(bedHead.blockID, 2f, false, true, true, false, false, true, 0, false);
        new BlockProperty(bedFeet.blockID, 2f, false, true, true, false, false, true, 0, false);

        new BlockProperty(sapling.blockID, 0f, false, true, false, false, false, false, 0, false);

        new BlockProperty(chest.blockID, 2.5f, true, true, true, false, false, true, 0, false);
        new BlockProperty(oven.blockID, 3.5f, true, true, true, false, false, false, 0, false);

        new BlockProperty(sugarbeet.blockID, 0.4f, false, true, false, false, false, false, 0, false);
        new BlockProperty(berryTree.blockID, 0.4f, false, true, false, false, false, false, 0, false);

        new BlockProperty(whiteWood.blockID, 1f, true, true, true, false, false, false, 0, true);
        new BlockProperty(yellowWood.blockID, 1f, true, true, true, false, false, false, 0, true);
        new BlockProperty(redWood.blockID, 1f, true, true, true, false, false, false, 0, true);
        new BlockProperty(greenWood.blockID, 1f, true, true, true, false, false, false, 0, true);
        new BlockProperty(blueWood.blockID, 1f, true, true, true, false, false, false, 0, true);
        new BlockProperty(purpleWood.blockID, 1f, true, true, true, false, false, false, 0, true);
        new BlockProperty(blackWood.blockID, 1f, true, true, true, false, false, false, 0, true);
        new BlockProperty(orangeWood.blockID, 1f, true, true, true, false, false, false, 0, true);

        new BlockProperty(corrodedDirt.blockID, 0.8f, true, true, true, false, false, false, 0, false);
        new BlockProperty(corrodedDirtLight.blockID, 0.8f, true, true, true, false, false, false, 0, false);
        new BlockProperty(corrodedDirtSurface.blockID, 0.8f, true, true, true, false, false, false, 0, false);

        new BlockProperty(sunflower.blockID, 0f, false, true, false, false, false, false, 0, false);
        new BlockProperty(rose.blockID, 0f, false, true, false, false, false, false, 0, false);
        new BlockProperty(clove.blockID, 0f, false, true, false, false, false, false, 0, false);
        new BlockProperty(carnation.blockID, 0f, false, true, false, false, false, false, 0, false);
        new BlockProperty(reed.blockID, 0f, false, true, false, false, false, false, 0, false);

        new BlockProperty(lightFlower.blockID, 0f, false, true, false, false, false, false, 0, false);

        new BlockProperty(hintPortalBase.blockID, 0.3f, false, false, false, true, false, false, 0, false);
        new BlockProperty(hintPortal.blockID, 0.3f, false, false, false, true, false, false, 0, false);
        new BlockProperty(hintStone.blockID, 0.3f, false, false, false, true, false, false, 0, false);
    }
    #endregion

    #region Attribute
    /// <summary>
    /// Every attribute getter below reads blockProperty directly, so it throws
    /// NullReferenceException for a block that never received a property.
    /// </summary>
    public virtual bool IsOpaqueCube() {
        return blockProperty.isOpaqueCube;
    }

    public virtual float GetSelfLight() {
        return blockProperty.selfLight;
    }

    public virtual float GetBlockHardness() {
        return blockProperty.blockHardness;
    }

    public virtual bool CanBurn() {
        return blockProperty.canBurn;
    }

    public virtual bool IsReplaceable() {
        return blockProperty.isReplaceable;
    }

    public virtual bool IsTranslucent() {
        return blockProperty.isTranslucent;
    }

    public virtual bool IsLiquid() {
        return blockProperty.isLiquid;
    }

    /// <summary>
    /// Not virtual, unlike its neighbours; IsSolid, IsNormalCube and both CanPlaceBlockAt rules
    /// depend on this value.
    /// </summary>
    public bool RenderAsNormalBlock() {
        return blockProperty.renderAsNormalBlock;
    }

    public virtual bool CanRayCheck() {
        return blockProperty.canRayCheck;
    }

    public virtual bool IsCollideWithEntity() {
        return blockProperty.isCollideWithEntity;
    }

    public virtual int GetExperience() {
        return blockProperty.exp;
    }

    /// <summary>
    /// IsNormalCube and IsBlockTopFacingSurfaceSolid compute the same thing; since the shown
    /// BlockProperty constructors leave isTranslucent false, both follow renderAsNormalBlock alone.
    /// </summary>
    public bool IsNormalCube() {
        return !this.IsTranslucent() && this.RenderAsNormalBlock();
    }
    public bool IsBlockTopFacingSurfaceSolid() {
        return !this.IsTranslucent() && this.RenderAsNormalBlock();
    }

    /// <summary>
    /// Ignores the world and coordinates: placement here depends only on whether this block is
    /// replaceable. The virtual overload further down is a separate rule based on the attached
    /// block.
    /// </summary>
    public bool CanPlaceBlockAt(World world, int worldX, int worldY, int worldZ) {
        return this.IsReplaceable();
    }

    public bool CanBlockStay(World world, int worldX, int worldY, int worldZ) {
        return true;
    }

    [System.ObsoleteAttribute("To avoid data race, directly get color from biome")]
    public virtual Color ColorMultiplier(Map map, int worldX, int worldY, int worldZ) {
        return Color.white;
    }

    public virtual Color ColorMultiplier(Biome biome, BlockType type) {
        return Color.white;
    }

    /// <summary>
    /// Box corners as minimum x, y, z then maximum x, y, z, spanning the whole unit cell. The same
    /// array instance is handed to every caller, so writing into the result changes the box for all
    /// blocks that use it.
    /// </summary>
    static private readonly float[] commonAABBOffset = new float[] { 0f, 0f, 0f, 1f, 1f, 1f };

    public virtual float[] GetAABBOffset(int metaData) {
        return commonAABBOffset;
    }

    /// <summary>
    /// By default a block drops the item whose id equals its own block id; subclasses return -1 to
    /// drop nothing.
    /// </summary>
    public virtual int GetDropItem(int metaData) {
        return (byte)type;
    }

    public virtual int GetDropQuantity(int metaData) {
        return 1;
    }

    public virtual int GetExtraDropItem(int metaData) {
        return -1; //no extra item
    }

    /// <summary>
    /// Default reaction for the digging-around check: no conversion.
    /// </summary>
    public virtual DiggingConvertType ConvertAfterDiggingAround(BlockFromDirection direction, int metaData) {
        return DiggingConvertType.None;
    }

    /// <summary>
    /// A solid block may go against any diggable block; a non-solid block needs a solid one to
    /// attach to. Example: a torch (renderAsNormalBlock false, so not solid) can be placed against
    /// stone, but not against another torch, since then neither block is solid.
    /// </summary>
    public virtual bool CanPlaceBlockAt(Block attachBlock, BlockFromDirection direction) {
        return (this.IsSolid() && attachBlock.CanDigging()) || attachBlock.IsSolid();
    }

    public virtual void GenBlockMesh(MeshGenerator meshGenerator, Map map, int blockX, int blockY, int blockZ, Chunk chunk, int x, int y, int z, byte blockLight) {
    }

    /// <summary>
    /// False for air, airWall, portal space, the three water types, fire and both lava types; every
    /// other type counts as diggable.
    /// </summary>
    public bool CanDigging() {
        return type != BlockType.Air && type != BlockType.AirWall && type != BlockType.PortalSpace && type != BlockType.Water
            && type != BlockType.Fire && type != BlockType.WaterFlow && type != BlockType.WaterStill
            && type != BlockType.LavaFlow && type != BlockType.LavaStill;
    }

    public bool NeedSpecifiedTool() {
        return blockProperty.needSpecifiedTool;
    }

    /// <summary>
    /// Returns whether the hit was handled; the base block does nothing and returns false.
    /// </summary>
    public virtual bool OnHit(AABB hitAABB) {
        return false;
    }

    public virtual bool IsCube() {
        return true;
    }

    public virtual bool IsDirectional() {
        return false;
    }

    #endregion

    #region Random Update

    /// <summary>
    /// Defaults for the tick hooks: no random updates, no scheduled updates, and both UpdateTick
    /// overloads do nothing.
    /// </summary>
    public virtual bool NeedRandomUpdate() {
        return false;
    }

    public virtual bool NeedUpdate() {
        return false;
    }

    public virtual void UpdateTick(World world, Chunk chunk, int x, int y, int z) {
    }

    public virtual void UpdateTick(World world, Chunk chunk, int x, int y, int z, int passedTicks) {
    }

    #endregion

    #region Events

    /// <summary>
    /// Event hooks with empty defaults; CanBlockPlacedByPlayer allows every placement.
    /// </summary>
    public virtual void OnBlockAdd(World world, int worldX, int worldY, int worldZ) {
    }

    public virtual void OnBlockDestroy(World world, int worldX, int worldY, int worldZ) {
    }

    public virtual void OnEntityCollidedWithBlock(World world, int worldX, int worldY, int worldZ, Entity entity) {
    }

    public virtual bool CanBlockPlacedByPlayer(World world, int worldX, int worldY, int worldZ, int side, int flag) {
        return true;
    }

    public virtual void OnEntityWalking(World world, int worldX, int worldY, int worldZ, Entity entity) {
    }

    public virtual void OnNeighborBlockChange(World world, int worldX, int worldY, int worldZ, int neightBlockId) {
    }

    public virtual void OnSetBlockMetaData(World world, int worldX, int worldY, int worldZ, int metaData) {
    }
    #endregion

    #region Function

    public static bool IsNullBlock(Block block) {
        return block == null;
    }

    public static Block GetNullBlock() {
        return null;
    }

    /// <summary>
    /// Static twin of the instance HasFrontFace below, with the same twelve types; editing one list
    /// without the other makes them disagree.
    /// </summary>
    public static bool HasFrontFace(BlockType type) {
        return type == BlockType.Shop || type == BlockType.Furnance
            || type == BlockType.CraftingTable || type == BlockType.WoodDoor || type == BlockType.WoodDoorTop
            || type == BlockType.IronDoor || type == BlockType.IronDoorTop || type == BlockType.FenceGate
            || type == BlockType.BedHead || type == BlockType.BedFeet || type == BlockType.Chest
            || type == BlockType.Oven;
    }

    /// <summary>
    /// Looks the type up in the table rather than using this instance, so a duplicate instance that
    /// missed registration answers for the registered block with the same id.
    /// </summary>
    public bool IsSolid() {
        return Block.IsSolid(this.type);
    }

    /// <summary>
    /// The null check only matters before InitializeAllBlocks; after it every slot holds at least
    /// air, which is not solid because its renderAsNormalBlock is false.
    /// </summary>
    public static bool IsSolid(BlockType type) {
        if (blocks[(byte)type] == null) { return false; }
        return blocks[(byte)type].RenderAsNormalBlock();
    }

    /// <summary>
    /// Fire may attach to anything except air, airWall, snow, the three water types and the two
    /// lava types; unlike CanDigging, fire and portal space are allowed.
    /// </summary>
    public bool CanAttachFire() {
        return type != BlockType.Air && type != BlockType.Water && type != BlockType.WaterStill && type != BlockType.WaterFlow
            && type != BlockType.LavaStill && type != BlockType.LavaFlow && type != BlockType.Snow && type != BlockType.AirWall;
    }

    public bool IsWater() {
        return type == BlockType.Water || type == BlockType.WaterStill || type == BlockType.WaterFlow;
    }

    public bool IsLava() {
        return type == BlockType.LavaStill || type == BlockType.LavaFlow;
    }

    public bool HasFrontFace() {
        return type == BlockType.Shop || type == BlockType.Furnance
            || type == BlockType.CraftingTable || type == BlockType.WoodDoor || type == BlockType.WoodDoorTop
            || type == BlockType.IronDoor || type == BlockType.IronDoorTop || type == BlockType.FenceGate
            || type == BlockType.BedHead || type == BlockType.BedFeet || type == BlockType.Chest
            || type == BlockType.Oven;
    }

    /// <summary>
    /// Only BlockType.Water counts here; WaterFlow and WaterStill do not. The static IsLiquid and
    /// IsTransparent below use the same single-type test, while IsWater covers all three.
    /// </summary>
    public bool IsLiquidType() {
        return type == BlockType.Water;
    }

    /// <summary>
    /// The instance version excludes only Air, Grass and Water; the static IsObstacle below also
    /// excludes WaterFlow, Ladder, Snow, Flower, Mushroom, WaterLily, Vine and Sapling, so the two
    /// disagree for those types.
    /// </summary>
    public bool IsObstacle() {
        return type != BlockType.Air && type != BlockType.Grass && type != BlockType.Water;
    }
    public static bool IsTransparent(BlockType type) {
        return type == BlockType.Water;
    }

    public static bool IsLiquid(BlockType type) {
        return type == BlockType.Water;
    }

    public static bool IsObstacle(BlockType type) {
        return type != BlockType.Air && type != BlockType.Grass && type != BlockType.Water
            && type != BlockType.WaterFlow
            && type != BlockType.Ladder && type != BlockType.Snow
            && type != BlockType.Flower && type != BlockType.Mushroom
            && type != BlockType.WaterLily && type != BlockType.Vine && type != BlockType.Sapling;
    }
    #endregion
}
