using UnityEngine;

// What a tap or a held touch does with the item in hand. This base holds a block (or nothing):
// a tap hits the block (or places the held block on it) or hits an entity; a held touch digs.
public class HandState
{
	public HandHolder handHolder;

	public EntityPlayer player;

	protected float rayCastDistance = 5f;

	protected float rayCastEntityDistance = 3.5f;

	public void SetItem(ItemCommonProperty itemProperty)
	{
		SetProperty(itemProperty);
	}

	protected virtual void SetProperty(ItemCommonProperty itemProperty)
	{
	}

	public virtual bool CanBeInterrupt()
	{
		return true;
	}

	public virtual void InterruptCurrentAction()
	{
	}

	public virtual void Update()
	{
	}

	public virtual float GetAdditionDamage()
	{
		return 0f;
	}

	public virtual ItemToolProperty GetToolProperty()
	{
		return null;
	}

	public virtual void OnInputClick(Vector2 touchPos)
	{
		handHolder.OnHit();
		Ray ray = Camera.mainCamera.ScreenPointToRay(touchPos);
		PhysicsHelper.RayHitInfo info;
		if (PhysicsHelper.RayCast(ray, out info, rayCastDistance, rayCastEntityDistance))
		{
			if (info.blockEntityUnion.IsBlock())
			{
				if (!Block.blocks[info.blockEntityUnion.id].OnHit(info.hitAABB))
				{
					MonoInstance<World>.instance.AddBlockAt(info.point + ray.direction * 0.01f);
				}
			}
			else
			{
				EntityLiving entity = info.blockEntityUnion.entity as EntityLiving;
				if (entity != null && entity.isTamed)
				{
					player.Mount(entity);
					return;
				}
				info.blockEntityUnion.entity.OnDamage(DamageType.Entity, player.GetDamage());
				player.OnActionComplete(PlayerAction.Attack, 1);
			}
		}
	}

	// the touch went down: aim at the block to dig (one that breaks at once breaks now)
	public virtual void OnInputTouchStayPre(Vector2 touchPos)
	{
		Dig(touchPos, false);
	}

	public virtual void OnInputTouchStayStart(Vector2 touchPos)
	{
		Dig(touchPos, true);
	}

	public virtual void OnInputTouchStay(Vector2 touchPos)
	{
		Dig(touchPos, true);
	}

	public virtual void OnInputTouchStayEnd(Vector2 touchPos)
	{
		MonoInstance<GameSceneController>.instance.diggingProgress.Stop();
	}

	private void Dig(Vector2 touchPos, bool showProgress)
	{
		Ray ray = Camera.mainCamera.ScreenPointToRay(touchPos);
		PhysicsHelper.RayHitInfo info;
		Block block = null;
		Vector3i blockPos = Vector3i.Zero;
		if (PhysicsHelper.RayCast(ray, out info, rayCastDistance, rayCastEntityDistance, false, true) && info.blockEntityUnion.IsBlock())
		{
			blockPos = info.point + ray.direction * 0.01f;
			block = MonoInstance<World>.instance.blockRemover.Digging(blockPos);
		}
		if (!showProgress)
		{
			return;
		}
		DiggingProgress progress = MonoInstance<GameSceneController>.instance.diggingProgress;
		if (block != null && block.CanDigging())
		{
			if (!progress.IsPlaying())
			{
				progress.Play();
			}
			progress.ResetPosition(blockPos, info.point);
			if (!handHolder.animationController.IsHitAnimationPlaying())
			{
				handHolder.OnHit();
				MonoInstance<AudioManager>.instance.PlayDigAudio(block.material);
			}
			return;
		}
		progress.Stop();
	}
}
