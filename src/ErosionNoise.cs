using UnityEngine;

// The ragged edge of a walled arena: for each column of a chunk in the arena's outer ring, a value that is
// positive towards the arena's middle and negative towards its wall (the caller walls the negative columns).
public class ErosionNoise
{
    private NoiseGenerator noise = new NoiseGenerator(0, 2, new Vector2(0.1f, 0.1f), 4);

    // the boss stage: chunks -4..3, walled at -4 and 3, eroded in -3 and 2
    public void Erosion(int chunkX, int chunkZ, float[] result)
    {
        Erode(chunkX, chunkZ, result, -0.5f, 40f);
    }

    // the tutorial island: chunks 1..6, walled at 1 and 6, eroded in 2 and 5
    public void ErosionForTutorial(int chunkX, int chunkZ, float[] result)
    {
        Erode(chunkX, chunkZ, result, 63.5f, 24f);
    }

    private void Erode(int chunkX, int chunkZ, float[] result, float center, float radius)
    {
        noise.Noise(chunkX, chunkZ, result);
        for (int x = 0; x < Chunk.SIZE_X; x++)
        {
            for (int z = 0; z < Chunk.SIZE_Z; z++)
            {
                float distance = Mathf.Max(Mathf.Abs(chunkX * Chunk.SIZE_X + x - center), Mathf.Abs(chunkZ * Chunk.SIZE_Z + z - center));
                result[x + z * Chunk.SIZE_X] += (radius - distance) / 8f;
            }
        }
    }
}
