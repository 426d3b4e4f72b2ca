// Indexes SimpleEffectPool.simpleEffectPrefabList; None (no effect) has no prefab.
public enum SimpleEffectType
{
    None = -1,
    Love,
    Annoying,
    Smoke,
    Fire,
    Explosion,
}
