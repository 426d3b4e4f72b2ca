/*
 * Hands out 36-slot item packages keyed by chest block position and reuses cleared packages from a
 * stack. Register stores a package under its key and adds it to the chunk holding that position.
 * Unregister clears and pools it and, when asked, removes it from that chunk too. GetPackage looks
 * one up.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChestPackageController
{
    private const int CHEST_PACKAGE_CAPACITY = 36;

    private Dictionary<Vector3i, ItemPackage> usingPackageDictionary;
    private Stack<ItemPackage> packagePool;

    public ChestPackageController()
    {
        packagePool = new Stack<ItemPackage>();
        usingPackageDictionary = new Dictionary<Vector3i, ItemPackage>();
    }

    public ItemPackage Register(Vector3i key)
    {
        if (usingPackageDictionary.ContainsKey(key))
        {
            // A key that is already registered yields null, not the existing package.
            return null;
        }

        ItemPackage package = null;

        if (packagePool.Count > 0)
        {
            package = packagePool.Pop();
        }
        else
        {
            package = new ItemPackage(CHEST_PACKAGE_CAPACITY);
        }

        if (package == null)
        {
            return package;
        }

        usingPackageDictionary.Add(key, package);

        //Record to chunk
        int chunkX = key.x >> Chunk.SIZE_X_BITS;
        int chunkZ = key.z >> Chunk.SIZE_Z_BITS;

        Chunk chunk = MonoInstance<World>.instance.map.GetChunk(chunkX, chunkZ);
        chunk.AddChestPackage(key, package);

        return package;
    }

    /// <param name="clearChunkData">When reset the chunk data, don't need clear chunk data</param>
    public void Unregister(Vector3i key, bool clearChunkData)
    {
        if (!usingPackageDictionary.ContainsKey(key))
        {
            return;
        }

        ItemPackage package = usingPackageDictionary[key];
        package.Clear();

        packagePool.Push(package);

        usingPackageDictionary.Remove(key);

        // Chunk.Reset clears its own chest list, so callers resetting a chunk skip the chunk step.
        if (!clearChunkData)
        {
            return;
        }

        //Remove from chunk
        int chunkX = key.x >> Chunk.SIZE_X_BITS;
        int chunkZ = key.z >> Chunk.SIZE_Z_BITS;

        Chunk chunk = MonoInstance<World>.instance.map.GetChunk(chunkX, chunkZ);
        // Removes the pair built from the same key and package that Register added.
        chunk.RemoveChestPackage(key, package);
    }

    public ItemPackage GetPackage(Vector3i key)
    {
        if (!usingPackageDictionary.ContainsKey(key))
        {
            return null;
        }

        return usingPackageDictionary[key];
    }
}
