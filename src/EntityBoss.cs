/*
 * A boss entity that captures its starting health, damage and defense after awakening. During
 * play, Reset restores those values, and ResetByRadio scales them.
 */
using UnityEngine;

public class EntityBoss : EntityLiving
{
	private int originHealth;
	private float originDamage;
	private float originDefense;

	public EntityBoss()
	{
	}

	protected override void AwakeInternal()
	{
		base.AwakeInternal();

		// Captured after base.AwakeInternal, so Reset restores whatever values stand at that
		// point.
		originHealth = maxHealth;
		originDamage = damage;
		originDefense = defense;
	}

	public override void Reset()
	{
		base.Reset();

		// Outside play mode, Reset leaves the stats untouched.
		if (!Application.isPlaying)
			return;

		health = maxHealth = originHealth;
		damage = originDamage;
		defense = originDefense;
	}

	public void ResetByRadio(float healthRadio, float damageRadio, float defenseRadio)
	{
		// Scales the current values, not the captured ones, so calls compound: 100 health scaled
		// by 1.5 twice gives 150, then 225. Health is truncated to int and refilled to the new
		// maximum.
		maxHealth = (int)(maxHealth * healthRadio);
		damage *= damageRadio;
		defense *= defenseRadio;
		health = maxHealth;
	}

	public override bool IsBoss()
	{
		return true;
	}
	
	public bool IsDead { get { return health <= 0; } }
}
