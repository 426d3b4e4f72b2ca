/*
 * Reuses effect GameObjects per SimpleEffectType. GetFreeObject returns an inactive pooled object
 * for the type, or instantiates one from the prefab list and adds it to the pool. Effects are
 * reactivated under this object, then either placed at a target transform and linked to it through
 * TargetFollow, or placed at a position. An object becomes reusable again once something
 * deactivates it.
 */
using System.Collections.Generic;
using UnityEngine;

public class SimpleEffectPool : MonoInstance<SimpleEffectPool>
{
    /// <summary>
    /// Every SimpleEffectType value is used directly as an index into the pool array and the prefab
    /// list, so each must be below this count.
    /// </summary>
    private const int SIMPLE_EFFECT_COUNT = 9;
    public GameObject[] simpleEffectPrefabList;

    private List<GameObject>[] simpleEffectPool = new List<GameObject>[SIMPLE_EFFECT_COUNT];

    private void Awake()
    {
        base.Awake();
        for (int i = 0; i < SIMPLE_EFFECT_COUNT; i++)
            simpleEffectPool[i] = new List<GameObject>();
    }

    public GameObject CreateSimple(SimpleEffectType type, Transform targetTr)
    {
        GameObject ret = GetFreeObject(type, targetTr.position);
        TargetFollow tf = ret.GetComponent<TargetFollow>();
        if (tf != null)
        {
            tf.target = targetTr;
        }

        ret.transform.parent = transform;
        ret.transform.position = targetTr.position;
        ret.SetActiveRecursively(true);
        return ret;
    }

    public GameObject CreateSimple(SimpleEffectType type, Vector3 position)
    {
        GameObject ret = GetFreeObject(type, position);
        ret.transform.parent = transform;
        // Sets localPosition, so the position is relative to this pool object, unlike the
        // transform overload, which sets the world position.
        ret.transform.localPosition = position;
        ret.SetActiveRecursively(true);
        return ret;
    }

    private GameObject GetFreeObject(SimpleEffectType type, Vector3 position)
    {
        int t = (int)type;

        GameObject ret = null;

        List<GameObject> slist = simpleEffectPool[t];
        for (int i = 0; i < slist.Count; i++)
        {
            // The loop does not stop early, so the last inactive object in the list is the one
            // reused.
            if (!slist[i].active)
            {
                ret = slist[i];
            }
        }

        if (ret == null)
        {
            ret = Instantiate(simpleEffectPrefabList[t], position, Quaternion.identity) as GameObject;
            // New objects join the pool and are reused once deactivated.
            slist.Add(ret);
        }

        return ret;
    }
}
