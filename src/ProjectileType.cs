// Indexes ProjectileFactory.projectilePrefabs; each prefab's EntityProjectile.projectileType is its own index.
public enum ProjectileType
{
    WandMagic,
    Fireball,
    IceLance,
    Arcana,
    Vampire,
    Hag,
    Dragon,
    Arrow,
}
