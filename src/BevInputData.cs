using System;

// What an entity's behaviour tree reads and writes while it runs; each EntityLiving prefab holds one.
[Serializable]
public class BevInputData
{
    public EntityLiving entity;
    public EntityPlayer entityPlayer;
    public float deltaTime;
    // set by EntityLiving.OnDamage, taken by AnimalBehavior_Panic
    public bool isHited;
    public EntityAttackType attackType;
    public string curState;
    // when the last attack ended, for the attack nodes' cool time
    public float lastAttackTime;

    // when AnimalCreator hands the entity out again: its tree leaves whatever node it was running
    public void Reset()
    {
        if (entity != null)
            entity.bevRoot.Transition(this);
        isHited = false;
        attackType = EntityAttackType.None;
        lastAttackTime = -100;
    }
}
