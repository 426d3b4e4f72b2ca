using System;

// Flags: a weapon hit is Entity, with Burning or Frozen added by an enchanted sword or a magic.
[Flags]
public enum DamageType
{
    None = 0,
    Entity = 1,
    Fall = 2,
    Cactus = 4,
    Hunger = 8,
    Burning = 16,
    Frozen = 32,
}
