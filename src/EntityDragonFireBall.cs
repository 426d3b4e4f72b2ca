/*
 * A magic projectile that moves through the base class. OnExplode deals half damage to the player
 * if the player is within 4 units.
 */
using UnityEngine;

public class EntityDragonFireBall : EntityMagic
{
	public EntityDragonFireBall()
	{
	}

	public override void MoveEntity(float x, float y, float z)
	{
		base.MoveEntity(x, y, z);
		if (isHitted)
		{
		}
	}

	private void OnExplode()
	{
		// A squared distance under 16 means the player is within 4 units.
		if ((MonoInstance<World>.instance.player.pos - pos).sqrMagnitude < 16f)
		{
			MonoInstance<World>.instance.player.OnDamage(DamageType.Entity, damage / 2f);
		}
	}
}
