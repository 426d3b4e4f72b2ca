/*
 * Pools particle systems per ParticleType and keys each active one by a block position. Create
 * only queues a request under a lock, and Update drains that queue, so the pools themselves are
 * touched only from Update and the public Recycle calls. Each Update recycles active particles
 * that lie farther than recycleRadius from the player on x or z. Recycling stops, clears and
 * deactivates a particle and returns it to the type's stored list for reuse.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleController : MonoInstance<ParticleController>
{
    /// <summary>
    /// Every ParticleType value used, and every prefabList entry, is indexed directly by the type's
    /// integer value, so each must be below this count.
    /// </summary>
    public const int ParticleCount = 2;

    public GameObject[] prefabList;
    /// <summary>
    /// Stored lists hold inactive particles ready for reuse; the dictionaries allow one active
    /// particle per position key.
    /// </summary>
    public List<ParticleSystem>[] storedParticleTable = new List<ParticleSystem>[ParticleCount];
    public Dictionary<Vector3i, ParticleSystem>[] usingParticleDictionary = new Dictionary<Vector3i, ParticleSystem>[ParticleCount];
    private Queue<ParticleCreateRequest> createRequest;

    private class ParticleCreateRequest
    {
        public ParticleType type;
        public Vector3i posKey;
        public Vector3 pos;

        public ParticleCreateRequest(ParticleType type, Vector3i posKey, Vector3 pos)
        {
            this.type = type;
            this.posKey = posKey;
            this.pos = pos;
        }
    }

    /// <summary>
    /// Stays 64 until ResetRecycleDistance is called.
    /// </summary>
    private int recycleRadius = 64;

    void Awake()
    {
        base.Awake();
        for (int i = 0; i < storedParticleTable.Length; i++)
        {
            storedParticleTable[i] = new List<ParticleSystem>();
            usingParticleDictionary[i] = new Dictionary<Vector3i, ParticleSystem>();
        }
        createRequest = new Queue<ParticleCreateRequest>();
        particlesToRemove = new List<Vector3i>();
    }

    public void ResetRecycleDistance(int width)
    {
        // Integer division rounds down: with width 8, and if Chunk.SIZE_X were 16, the radius is
        // (4 + 2) * 16 = 96; width 7 gives (3 + 2) * 16 = 80.
        recycleRadius = (width / 2 + 2) * Chunk.SIZE_X;
    }

    /// <summary>
    /// Scratch list for keys to recycle, needed because a dictionary cannot be changed while
    /// foreach enumerates it.
    /// </summary>
    private List<Vector3i> particlesToRemove;

    void Update()
    {
        Vector3 playerPos = MonoInstance<World>.instance.player.pos;
        for (int i = 0; i < storedParticleTable.Length; i++)
        {
            foreach (KeyValuePair<Vector3i, ParticleSystem> kvp in usingParticleDictionary[i])
            {
                if (DistanceFromPlayer(kvp.Key, playerPos) > recycleRadius)
                    particlesToRemove.Add(kvp.Key);
            }

            for (int j = 0; j < particlesToRemove.Count; j++)
            {
                Recycle((ParticleType)i, particlesToRemove[j]);
            }

            particlesToRemove.Clear();
        }

        // Uses the same lock as the public Create, so a request is never lost while being queued.
        lock (createRequest)
        {
            while (createRequest.Count > 0)
            {
                Create(createRequest.Dequeue());
            }
        }
    }

    private float DistanceFromPlayer(Vector3i pos, Vector3 playerPos)
    {
        // Keys are shifted by centerAxis before being compared with the player's position; height
        // is ignored.
        pos -= MonoInstance<World>.instance.centerAxis;
        return Mathf.Max(Mathf.Abs(pos.x - playerPos.x), Mathf.Abs(pos.z - playerPos.z));
    }

    public void Create(ParticleType type, Vector3i posKey, Vector3 pos)
    {
        lock (createRequest)
        {
            createRequest.Enqueue(new ParticleCreateRequest(type, posKey, pos));
        }
    }

    private void Create(ParticleCreateRequest request)
    {
        ParticleType type = request.type;
        Vector3i posKey = request.posKey;
        Vector3 pos = request.pos;

        int t = (int)type;
        List<ParticleSystem> storedParticle = storedParticleTable[t];
        Dictionary<Vector3i, ParticleSystem> usingParticle = usingParticleDictionary[t];

        ParticleSystem particle = null;

        // A second request for a key that is already active is dropped.
        if (usingParticle.ContainsKey(posKey))
            return;

        if (storedParticle.Count > 0)
        {
            particle = storedParticle[0];
            storedParticle.RemoveAt(0);
        }
        else
        {
            GameObject particleObject = Instantiate(prefabList[t]) as GameObject;
            particleObject.transform.parent = transform;
            // Legacy shortcut to the ParticleSystem component on the new object.
            particle = particleObject.transform.particleSystem;
        }

        particle.transform.position = pos;
        particle.gameObject.SetActiveRecursively(true);
        particle.Play();
        usingParticle.Add(posKey, particle);
    }

    public void Recycle(ParticleType type, Vector3i posKey)
    {
        int t = (int)type;
        List<ParticleSystem> storedParticle = storedParticleTable[t];
        Dictionary<Vector3i, ParticleSystem> usingParticle = usingParticleDictionary[t];

        // Unknown keys are ignored, so recycling twice is harmless.
        if (!usingParticle.ContainsKey(posKey))
            return;

        ParticleSystem particle = usingParticle[posKey];
        usingParticle.Remove(posKey);
        storedParticle.Add(particle);
        particle.Stop();
        particle.Clear();
        particle.gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Recycles every active particle of every type, whatever its distance.
    /// </summary>
    public void RecycleAllUnused()
    {
        for (int i = 0; i < storedParticleTable.Length; i++)
        {
            foreach (KeyValuePair<Vector3i, ParticleSystem> kvp in usingParticleDictionary[i])
            {
                particlesToRemove.Add(kvp.Key);
            }

            for (int j = 0; j < particlesToRemove.Count; j++)
            {
                Recycle((ParticleType)i, particlesToRemove[j]);
            }

            particlesToRemove.Clear();
        }
    }
}
