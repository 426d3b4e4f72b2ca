// The kinds of living entity. AnimalCreator pools them by this value (ANIMAL_COUNT = 19 slots, maxCountList in
// the same order) and KillCounter counts kills by livingID, which equals this value.
//
// EntityFactory.entityList, the order in which the host registers the entity prefabs (entityID = index):
//   0 cow (EntityCow)            1 hen (EntityHen)            2 cock (EntityCock)          3 werewolf (EntityWerewolf, boss)
//   4 sheep (EntityCow)          5 wolf (EntityWolf)          6 mummy (EntityMummy)        7 tigger (EntityTigger)
//   8 alpaca (EntityAlpaca)      9 duck (EntityDuck)         10 dragon (EntityDragon, boss) 11 vampire (EntityVampire, boss)
//  12 horse (EntityHorse)       13 unicorn (EntityUnicorn)   14 hag (EntityHag)           15 boxMonster (EntityBoxMonster)
//  16 EntityFallObject (FallObjectController.prefabFallObjectBlock)   17 EntityFallItem (prefabFallObjectPlane)
//  18.. the projectile prefabs in ProjectileType order: 18 WandMagic, 19 Fireball, 20 IceLance, 21 Arcana,
//       22 Vampire, 23 Hag (EntityMagic), 24 Dragon (EntityDragonFireBall), 25 Arrow (EntityArrow)
// For 0..15: animalType = livingID = entityID. Night monsters (isDarkMonster): mummy, hag, boxMonster.
// Mounts (Animal_Feeding rows): cow, hen, cock, alpaca, horse, wolf, tigger, unicorn.
public enum AnimalType
{
    cow,
    hen,
    cock,
    werewolf,
    sheep,
    wolf,
    mummy,
    tigger,
    alpaca,
    duck,
    dragon,
    vampire,
    horse,
    unicorn,
    hag,
    boxMonster,
}
