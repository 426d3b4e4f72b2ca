// Which spawn list of a biome: animals come with the chunks, monsters at night.
public enum EntityLivingType
{
    Animal,
    Monster,
}
