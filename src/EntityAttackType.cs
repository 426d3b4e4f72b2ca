/// <summary>
/// How an entity attacks: not at all, up close, or with projectiles.
/// </summary>
public enum EntityAttackType
{
    None,
    Melee,
    Projectile,
}
