/*
 * Produces seeded, smooth Perlin noise for chunk generation. The constructor shuffles a 256-entry
 * permutation from the seed and doubles it, so lookups can pass 255 without wrapping. Noise
 * evaluates fractal noise only at a coarse grid of points and fills each block by interpolating
 * between the corners of its grid cell, which cuts the number of Perlin calls. Fractal sums
 * octaves, each at double frequency and half amplitude. Perlin blends hashed corner gradients with
 * a smoothed fade.
 */
using UnityEngine;

// Fractal Perlin noise over a chunk, sampled every sampleRate blocks and interpolated between.
// A 16x16 array (index x + z * 16) gets 2D noise, scaled by scale.x along x and scale.y along z;
// a 16x128x16 array (index x << 11 | y << 4 | z) gets 3D noise scaled by scale.x, y, z.
public class NoiseGenerator
{
    /// <summary>
    /// Entries 256-511 repeat 0-255, so the largest lookup, perm[aa + 1] with aa up to 510, stays
    /// in range.
    /// </summary>
    private readonly int[] perm = new int[512];
    private readonly int octaves;
    private readonly Vector3 scale;
    private readonly int sampleRate;

    public NoiseGenerator(int seed, int octaves, Vector3 scale, int sampleRate)
    {
        this.octaves = octaves;
        this.scale = scale;
        this.sampleRate = sampleRate;
        System.Random rand = new System.Random(seed);
        for (int i = 0; i < 256; i++)
        {
            perm[i] = i;
        }
        // A Fisher-Yates shuffle driven by the seeded Random, so the same seed gives the same
        // permutation and the same terrain.
        for (int i = 255; i > 0; i--)
        {
            int j = rand.Next(i + 1);
            int t = perm[i];
            perm[i] = perm[j];
            perm[j] = t;
        }
        for (int i = 0; i < 256; i++)
        {
            perm[i + 256] = perm[i];
        }
    }

    public void Noise(int chunkX, int chunkZ, float[] result)
    {
        // A result larger than one chunk layer is treated as the 3D layout.
        bool is3D = result.Length > Chunk.SIZE_X * Chunk.SIZE_Z;
        int height = is3D ? Chunk.SIZE_Y : 1;
        // One extra sample per axis covers the far edge: with sampleRate 4, a 16-wide chunk gets 5
        // samples at 0, 4, 8, 12 and 16.
        int n = Chunk.SIZE_X / sampleRate + 1;
        // In 3D, with a height of 128 and sampleRate 4, that gives 33 vertical samples.
        int ny = is3D ? height / sampleRate + 1 : 1;
        float[] samples = new float[n * ny * n];
        for (int i = 0; i < n; i++)
        {
            for (int j = 0; j < ny; j++)
            {
                for (int k = 0; k < n; k++)
                {
                    float x = (chunkX * Chunk.SIZE_X + i * sampleRate) * scale.x;
                    float z = (chunkZ * Chunk.SIZE_Z + k * sampleRate);
                    // 2D noise is a slice of the 3D field taken at a fixed third coordinate of
                    // 0.5.
                    samples[(i * ny + j) * n + k] = is3D ? Fractal(x, j * sampleRate * scale.y, z * scale.z) : Fractal(x, z * scale.y, 0.5f);
                }
            }
        }
        for (int x = 0; x < Chunk.SIZE_X; x++)
        {
            // Block x lies between samples i and i + 1 with weight fx; sampleRate 4 and x = 6 give
            // i = 1 and fx = 0.5.
            int i = x / sampleRate;
            float fx = (x % sampleRate) / (float)sampleRate;
            for (int z = 0; z < Chunk.SIZE_Z; z++)
            {
                int k = z / sampleRate;
                float fz = (z % sampleRate) / (float)sampleRate;
                for (int y = 0; y < height; y++)
                {
                    int j = is3D ? y / sampleRate : 0;
                    // In 2D, j1 equals j and fy is 0, so v1 repeats v0 and the final lerp returns
                    // v0.
                    int j1 = is3D ? j + 1 : 0;
                    float fy = is3D ? (y % sampleRate) / (float)sampleRate : 0f;
                    float v0 = Mathf.Lerp(Mathf.Lerp(samples[(i * ny + j) * n + k], samples[((i + 1) * ny + j) * n + k], fx),
                                          Mathf.Lerp(samples[(i * ny + j) * n + k + 1], samples[((i + 1) * ny + j) * n + k + 1], fx), fz);
                    float v1 = Mathf.Lerp(Mathf.Lerp(samples[(i * ny + j1) * n + k], samples[((i + 1) * ny + j1) * n + k], fx),
                                          Mathf.Lerp(samples[(i * ny + j1) * n + k + 1], samples[((i + 1) * ny + j1) * n + k + 1], fx), fz);
                    // The 3D index packs x into bits 11 and up, y into bits 4-10 and z into bits
                    // 0-3, which fits sizes of 16, 128 and 16.
                    result[is3D ? (x << 11) | (y << 4) | z : x + z * Chunk.SIZE_X] = Mathf.Lerp(v0, v1, fy);
                }
            }
        }
    }

    private float Fractal(float x, float y, float z)
    {
        float sum = 0f;
        float amplitude = 1f;
        float total = 0f;
        for (int i = 0; i < octaves; i++)
        {
            sum += Perlin(x, y, z) * amplitude;
            total += amplitude;
            amplitude *= 0.5f;
            x *= 2f;
            y *= 2f;
            z *= 2f;
        }
        // Dividing by the summed amplitudes keeps the result in the single-octave range; with 3
        // octaves the total is 1 + 0.5 + 0.25 = 1.75.
        return sum / total;
    }

    private float Perlin(float x, float y, float z)
    {
        int xi = Mathf.FloorToInt(x), yi = Mathf.FloorToInt(y), zi = Mathf.FloorToInt(z);
        x -= xi;
        y -= yi;
        z -= zi;
        // Lattice coordinates wrap every 256 units, so the noise repeats with that period in
        // scaled coordinates.
        xi &= 255;
        yi &= 255;
        zi &= 255;
        float u = Fade(x), v = Fade(y), w = Fade(z);
        int a = perm[xi] + yi, aa = perm[a] + zi, ab = perm[a + 1] + zi;
        int b = perm[xi + 1] + yi, ba = perm[b] + zi, bb = perm[b + 1] + zi;
        return Mathf.Lerp(Mathf.Lerp(Mathf.Lerp(Grad(perm[aa], x, y, z), Grad(perm[ba], x - 1, y, z), u),
                                     Mathf.Lerp(Grad(perm[ab], x, y - 1, z), Grad(perm[bb], x - 1, y - 1, z), u), v),
                          Mathf.Lerp(Mathf.Lerp(Grad(perm[aa + 1], x, y, z - 1), Grad(perm[ba + 1], x - 1, y, z - 1), u),
                                     Mathf.Lerp(Grad(perm[ab + 1], x, y - 1, z - 1), Grad(perm[bb + 1], x - 1, y - 1, z - 1), u), v), w);
    }

    private static float Fade(float t)
    {
        // The quintic fade 6t^5 - 15t^4 + 10t^3 is 0 at t = 0 and 1 at t = 1, with zero first and
        // second derivatives at both ends.
        return t * t * t * (t * (t * 6 - 15) + 10);
    }

    private static float Grad(int hash, float x, float y, float z)
    {
        // The low four bits of the hash pick which two coordinates to add and with which signs,
        // giving ±u ± v.
        int h = hash & 15;
        float u = h < 8 ? x : y;
        float v = h < 4 ? y : (h == 12 || h == 14 ? x : z);
        return ((h & 1) == 0 ? u : -u) + ((h & 2) == 0 ? v : -v);
    }
}
