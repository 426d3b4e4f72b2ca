using UnityEngine;

// Position-seeded pseudo random numbers (a linear congruential step over the world seed and the block position),
// so that the same block always gets the same value.
public class LCG
{
    private static int seed;

    public static void SetSeed(int worldSeed)
    {
        seed = worldSeed;
    }

    private static int Next(int chunkX, int chunkZ, int x, int z)
    {
        int value = seed ^ (chunkX * 73856093) ^ (chunkZ * 19349663) ^ (x * 83492791) ^ (z * 50331653);
        value = value * 1103515245 + 12345;
        value = value * 1103515245 + 12345;
        return (value >> 8) & 0x7FFFFF;
    }

    public static int RandomDepth(int chunkX, int chunkZ, int x, int z)
    {
        return Next(chunkX, chunkZ, x, z);
    }

    // an offset in [-0.5, 0.5] on each axis
    public static Vector2 GenerateBlockLocalRandomPos(int chunkX, int chunkZ, int x, int z)
    {
        int value = Next(chunkX, chunkZ, x, z);
        return new Vector2((value & 0xFFF) / 4095f - 0.5f, ((value >> 12) & 0x7FF) / 2047f - 0.5f);
    }
}
