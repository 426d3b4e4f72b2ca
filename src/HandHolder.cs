/*
 * SetHoldItem runs on each hot-bar selection and picks a HandState by the held id; input and
 * Update go to that state. Every SetHoldItem call first cancels a pending drop, and a repeated
 * press of the held entry starts a new one. Update throws the whole stack once the press has
 * lasted DROP_TIME, but only while the state can be interrupted. Wear, use and replacement of the
 * held item go through the world's itemPackage, and each refreshes the playing panel.
 */
using UnityEngine;

// The player's hand: holds the selected hot-bar entry and hands the input to the state for that kind of item.
// Pressing the selected hot-bar slot again and keeping it pressed throws the item away.
public class HandHolder : MonoBehaviour
{
	private const float DROP_TIME = 1f;

	public PlayerAnimationController animationController;

	public Transform arrowSpawnPos;

	/// <summary>
	/// One state object of each kind, reused across switches; blocks use the plain HandState.
	/// </summary>
	private HandState blockState = new HandState();
	private HandState itemState = new HoldItemState();
	private HandState toolWeaponState = new HoldToolWeaponState();
	private HandState wandState = new HoldWandState();
	private HandState foodState = new HoldFoodState();
	private HandState waterLilyState = new HoldWaterLilyState();

	private HandState currentState;

	private ItemPackageEntry holdEntry;

	private bool isDropping;

	private float dropStartTime;

	public int currentHoldItemId
	{
		get
		{
			// -1 means an empty hand, which includes an entry whose count has run out.
			return holdEntry == null || holdEntry.count <= 0 ? -1 : holdEntry.id;
		}
	}

	public ItemToolProperty HoldToolProperty
	{
		get
		{
			return currentState == null ? null : currentState.GetToolProperty();
		}
	}

	public void SetHoldItem(ItemPackageEntry entry)
	{
		// A repeat press: the same entry again, with a mouse press or the newest touch beginning
		// in this frame.
		bool pressedAgain = entry != null && entry == holdEntry && (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(Input.touchCount - 1).phase == TouchPhase.Began));
		// Any selection stops a pending drop, and only a repeat press starts it again below.
		CancelDropItem();
		if (pressedAgain)
		{
			isDropping = true;
			dropStartTime = MonoInstance<TimeManager>.instance.time;
		}
		// Switching to another entry interrupts the running action; reselecting the same one keeps
		// it.
		if (entry != holdEntry && currentState != null)
		{
			currentState.InterruptCurrentAction();
		}
		holdEntry = entry;
		currentState = GetState(currentHoldItemId);
		// The states are shared, so their owner and player are set on every selection.
		currentState.handHolder = this;
		currentState.player = MonoInstance<World>.instance.player;
		currentState.SetItem(Item.GetItemProperty(currentHoldItemId));
	}

	private HandState GetState(int id)
	{
		ItemCommonProperty property = Item.GetItemProperty(id);
		// Checked before the block range, so the water lily is not handled as a plain block.
		if (id == (int)BlockType.WaterLily)
		{
			return waterLilyState;
		}
		if (id >= 0 && id < Block.MAX_COUNT)
		{
			return blockState;
		}
		if (property is ItemFoodProperty)
		{
			return foodState;
		}
		if (property is ItemToolProperty)
		{
			// Wands get their own state; other tools and weapons share one.
			return ((ItemToolProperty)property).toolType == ToolType.Wand ? wandState : toolWeaponState;
		}
		return itemState;
	}

	public void ResetStates()
	{
		CancelDropItem();
		if (currentState != null)
		{
			currentState.InterruptCurrentAction();
		}
		MonoInstance<GameSceneController>.instance.diggingProgress.Stop();
	}

	public void CancelDropItem()
	{
		isDropping = false;
	}

	public int GetCurrentHoldItemCount()
	{
		// 0 when the hand is empty.
		return currentHoldItemId < 0 ? 0 : holdEntry.count;
	}

	public float GetAdditionDamage()
	{
		return currentState == null ? 0f : currentState.GetAdditionDamage();
	}

	public void OnHit()
	{
		animationController.PlayHitAnimation();
	}

	// the held item becomes another one in the same slot (empty bucket <-> water bucket, bottle -> milk)
	public void ChangeCurrentHoldItem(int id)
	{
		int slot = MonoInstance<GameSceneController>.instance.uiPlaying.currentSelect;
		// The new entry keeps the count and durability of the old one.
		MonoInstance<World>.instance.itemPackage.SetItemEntry(slot, new ItemPackageEntry(id, holdEntry.count, holdEntry.durability), false);
		RefreshPackage();
	}

	// a worn-out tool breaks
	public void ReduceDurability()
	{
		// Items without a maximum durability never wear; a tool at durability 1 breaks on its next
		// use.
		if (currentHoldItemId < 0 || holdEntry.maxDurability <= 0)
		{
			return;
		}
		holdEntry.ReduceDurability();
		if (holdEntry.durability <= 0)
		{
			// No interrupt, since the action that wore the tool has just finished.
			RemoveCurrentHoldItem(false);
		}
		else
		{
			MonoInstance<GameSceneController>.instance.uiPlaying.RefreshShortPackage();
		}
	}

	public void RemoveCurrentHoldItem()
	{
		RemoveCurrentHoldItem(true);
	}

	// interruptAction: false when the state itself finished the action that used the item
	public void RemoveCurrentHoldItem(bool interruptAction)
	{
		if (interruptAction && currentState != null)
		{
			currentState.InterruptCurrentAction();
		}
		// Removes one item of the held entry.
		MonoInstance<World>.instance.itemPackage.RemoveItem(holdEntry, 1);
		RefreshPackage();
	}

	private void RefreshPackage()
	{
		NewUIPlaying uiPlaying = MonoInstance<GameSceneController>.instance.uiPlaying;
		uiPlaying.RefreshShortPackage();
		uiPlaying.ResetSelectItem();
	}

	public void OnInputClick(Vector2 touchPos)
	{
		// The input handlers need SetHoldItem to have run first, because currentState is null
		// until then.
		currentState.OnInputClick(touchPos);
	}

	public void OnInputTouchStayPre(Vector2 touchPos)
	{
		currentState.OnInputTouchStayPre(touchPos);
	}

	public void OnInputTouchStayStart(Vector2 touchPos)
	{
		currentState.OnInputTouchStayStart(touchPos);
	}

	public void OnInputTouchStay(Vector2 touchPos)
	{
		currentState.OnInputTouchStay(touchPos);
	}

	public void OnInputTouchStayEnd(Vector2 touchPos)
	{
		currentState.OnInputTouchStayEnd(touchPos);
	}

	private void Update()
	{
		if (currentState == null)
		{
			return;
		}
		currentState.Update();
		// The drop fires once the repeat press has been held for more than 1 s.
		if (isDropping && MonoInstance<TimeManager>.instance.time - dropStartTime > DROP_TIME)
		{
			isDropping = false;
			// When nothing is held or the action cannot be interrupted, the drop is just dropped.
			if (currentHoldItemId >= 0 && currentState.CanBeInterrupt())
			{
				EntityPlayer player = MonoInstance<World>.instance.player;
				// The whole stack, with its durability, falls at the player's position.
				MonoInstance<FallObjectController>.instance.CreateFallObject(player.pos, holdEntry.id, holdEntry.count, holdEntry.durability, true);
				MonoInstance<World>.instance.itemPackage.RemoveItem(holdEntry, holdEntry.count);
				RefreshPackage();
			}
		}
	}
}
