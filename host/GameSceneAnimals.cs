// The animals' design data as their prefabs hold it: the layer each entity collides in (the wand's magic hits
// animals, the monsters' magic the player), what each drops, and for the mounts (Animal_Feeding's rows) the food
// that tames them, how their favour grows and fades, their riding speeds and the saddle shown once tamed; and the
// effects' prefabs (love, annoyance, smoke, fire, explosion), which put themselves away after a second, but the fire,
// which the burning entity puts out.
using System.Collections.Generic;
using UnityEngine;

public static partial class GameScene
{
	static partial void WireAnimals(GameSceneController controller)
	{
		Shared<EntityPlayer>().collideLayer = Entity.CollideLayer.Player;
		foreach (Entity entity in Shared<EntityFactory>().entityList)
		{
			entity.collideLayer = entity is EntityLiving ? Entity.CollideLayer.Animal : entity is EntityProjectile ? Entity.CollideLayer.Projectile : Entity.CollideLayer.FallObject;
			if (entity is EntityLiving living)
			{
				living.dropoutItems = Drops(living.animalType);
				living.saddle.enabled = false;
			}
			if (entity is EntityArrow arrow)
			{
				arrow.id = Item.arrow.id;
			}
		}

		SimpleEffectPool effects = Shared<SimpleEffectPool>();
		effects.simpleEffectPrefabList = new GameObject[(int)SimpleEffectType.Explosion + 1];
		for (SimpleEffectType type = SimpleEffectType.Love; type <= SimpleEffectType.Explosion; type++)
		{
			TargetFollow effect = (TargetFollow)Prefab("Effect" + type, typeof(TargetFollow));
			effect.autoDestruct = type != SimpleEffectType.Fire;
			effect.destructTime = 1f;
			effects.simpleEffectPrefabList[(int)type] = effect.gameObject;
		}

		// the mounts: the food that tames them; walking, backing, sideways and jumping speeds when ridden
		var mounts = new (AnimalType type, int food, float forward, float back, float side, float jump)[]
		{
			(AnimalType.cow, Item.ripeSugarbeet.id, 5f, 2f, 3f, 7f), (AnimalType.hen, Item.berries.id, 4f, 2f, 3f, 8f), (AnimalType.cock, Item.berries.id, 4f, 2f, 3f, 8f),
			(AnimalType.alpaca, Item.orange.id, 6f, 3f, 4f, 8f), (AnimalType.horse, Item.orange.id, 8f, 3f, 5f, 9f), (AnimalType.wolf, 307, 7f, 3f, 5f, 9f),
			(AnimalType.tigger, 307, 7f, 3f, 5f, 9f), (AnimalType.unicorn, Item.orange.id, 9f, 4f, 6f, 10f),
		};
		foreach (var mount in mounts)
		{
			EntityLiving living = (EntityLiving)Shared<EntityFactory>().entityList[(int)mount.type];
			living.isRidable = true;
			living.feedItemID = mount.food;
			living.tamingSucceedFavorability = 5;
			living.maxTamingFavorability = 10;
			living.tamingFavorabilityReduceSpeed = 0.05f;
			living.feedTimeInterval = 1f;
			living.initTamingProbability = 40;
			living.tamingProbabilityInc = 20;
			living.ridingSpeedForward = mount.forward;
			living.ridingSpeedBack = mount.back;
			living.ridingSpeedHorizontal = mount.side;
			living.ridingJumpSpeed = mount.jump;
		}
	}

	// what each kind drops when it dies: item id and chance in percent
	static List<DropoutUnion> Drops(AnimalType type)
	{
		int meat = 307, egg = 309, wool = 283, crystal = 288, darkIron = 285;
		switch (type)
		{
			case AnimalType.sheep: return new List<DropoutUnion> { new DropoutUnion(wool, 100), new DropoutUnion(meat, 50) };
			case AnimalType.alpaca: return new List<DropoutUnion> { new DropoutUnion(wool, 100) };
			case AnimalType.hen: case AnimalType.duck: return new List<DropoutUnion> { new DropoutUnion(meat, 100), new DropoutUnion(egg, 30) };
			case AnimalType.unicorn: case AnimalType.hag: case AnimalType.mummy: return new List<DropoutUnion> { new DropoutUnion(crystal, 50) };
			case AnimalType.boxMonster: return new List<DropoutUnion> { new DropoutUnion(darkIron, 50) };
			case AnimalType.werewolf: case AnimalType.dragon: case AnimalType.vampire: return new List<DropoutUnion>();
			default: return new List<DropoutUnion> { new DropoutUnion(meat, 100) };
		}
	}
}
