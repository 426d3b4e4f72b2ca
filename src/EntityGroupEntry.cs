// A group of one entity kind that may spawn in a biome (a row of Biome_AnimalGroup).
public class EntityGroupEntry
{
    public int entityID;
    public int probabilityPermillage;
    public int minGroupCount;
    public int maxGroupCount;

    public EntityGroupEntry(int entityID, int probabilityPermillage, int minGroupCount, int maxGroupCount)
    {
        this.entityID = entityID;
        this.probabilityPermillage = probabilityPermillage;
        this.minGroupCount = minGroupCount;
        this.maxGroupCount = maxGroupCount;
    }
}
