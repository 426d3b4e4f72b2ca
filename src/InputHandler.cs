/*
 * Update runs each frame: while the world is unloaded, the player is dead or time is paused it
 * only releases held state; otherwise it routes each touch, or the mouse posing as one, through
 * HandleTouch. A finger is claimed when it begins, as the single joystick finger or the single
 * look finger, and its later phases are recognised by fingerId. A look touch turns into a drag
 * once it moves far enough, or into a hold after a short still time; when it lifts it becomes a
 * click only if it was neither.
 */
using UnityEngine;

// Reads the device: a touch that starts in the joystick area moves the player; any other touch turns the
// camera when dragged, taps (interact with the held item) or, held still, digs or eats. The jump button calls
// OnBt*. Tutorials switch each part off, and may hold a touch themselves (MockInput).
public class InputHandler : MonoBehaviour
{
	private const int NO_FINGER = -1;
	private const int MOUSE_FINGER = 100;
	/// <summary>
	/// Seconds a look touch must last without being dragged before it counts as held and digging
	/// starts.
	/// </summary>
	private const float HOLD_TIME = 0.3f;
	/// <summary>
	/// Screen pixels from the touch's start point beyond which the look touch counts as a drag.
	/// </summary>
	private const float DRAG_DISTANCE = 10f;

	public bool isMovable = true;

	public bool isRotatable = true;

	public bool isInteractable = true;

	public bool isDiggable = true;

	// in fractions of the screen
	public Rect joystickArea = new Rect(0f, 0f, 0.35f, 0.5f);

	public float joystickRadius = 60f;

	private int joystickFinger = NO_FINGER;
	private Vector2 joystickCenter;

	private int lookFinger = NO_FINGER;
	private Vector2 lookStart;
	private Vector2 lookLast;
	private float lookStartTime;
	private bool isDragged;
	private bool isStaying;

	private bool isMockStaying;

	private void Update()
	{
		World world = MonoInstance<World>.instance;
		if (!world.isLoaded || world.player.IsDead || Time.timeScale == 0f)
		{
			Release();
			return;
		}
		Touch[] touches = GetTouches();
		for (int i = 0; i < touches.Length; i++)
		{
			HandleTouch(touches[i], world.player, world.handHolder);
		}
		if (world.isTutorial)
		{
			HandleMockInput(MonoInstance<TutorialManager>.instance.mockInput, world.handHolder);
		}
	}

	// the touches, or the mouse as one touch
	private Touch[] GetTouches()
	{
		if (Input.touchCount > 0)
		{
			return Input.touches;
		}
		// The mouse is given fingerId 100 so it never matches a real finger, and it reports Moved
		// every frame the button stays down, which lets the hold timer run.
		Touch mouse = new Touch();
		mouse.fingerId = MOUSE_FINGER;
		mouse.position = Input.mousePosition;
		if (Input.GetMouseButtonDown(0))
		{
			mouse.phase = TouchPhase.Began;
		}
		else if (Input.GetMouseButtonUp(0))
		{
			mouse.phase = TouchPhase.Ended;
		}
		else if (Input.GetMouseButton(0))
		{
			mouse.phase = TouchPhase.Moved;
		}
		else
		{
			return new Touch[0];
		}
		return new Touch[] { mouse };
	}

	private void HandleTouch(Touch touch, EntityPlayer player, HandHolder hand)
	{
		Vector2 p = touch.position;
		bool ended = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
		if (touch.fingerId == joystickFinger)
		{
			// The offset from where the finger landed is scaled by joystickRadius, and anything
			// past the rim is clamped to length 1. For example, with radius 60, a finger 30 px
			// right gives (0.5, 0), while 120 px right gives (2, 0), normalized to (1, 0).
			Vector2 stick = (p - joystickCenter) / joystickRadius;
			player.moveInput = ended || !isMovable ? Vector2.zero : (stick.magnitude > 1f ? stick.normalized : stick);
			if (ended)
			{
				joystickFinger = NO_FINGER;
			}
		}
		else if (touch.fingerId == lookFinger)
		{
			if (ended)
			{
				lookFinger = NO_FINGER;
				// A hold ends the dig instead of clicking, so a long press never also taps.
				if (isStaying)
				{
					hand.OnInputTouchStayEnd(p);
				}
				else if (!isDragged && isInteractable)
				{
					hand.OnInputClick(p);
				}
				return;
			}
			Vector2 delta = p - lookLast;
			lookLast = p;
			// Once set, isDragged stays true for the rest of this touch, so a drag that stops
			// moving can't later turn into a hold or a click.
			isDragged = isDragged || (p - lookStart).magnitude > DRAG_DISTANCE;
			if (isDragged && isRotatable)
			{
				MonoInstance<CameraController>.instance.UpdateRotate(delta);
			}
			if (isStaying)
			{
				hand.OnInputTouchStay(p);
			}
			else if (!isDragged && isDiggable && Time.time - lookStartTime > HOLD_TIME)
			{
				isStaying = true;
				hand.OnInputTouchStayStart(p);
			}
		}
		else if (touch.phase == TouchPhase.Began)
		{
			// The touch is compared in screen fractions. On a 1920x1080 screen, a touch at (500,
			// 300) becomes (0.26, 0.28), inside the default 0.35 x 0.5 area, so it becomes the
			// joystick finger when none is held.
			if (joystickFinger == NO_FINGER && isMovable && joystickArea.Contains(new Vector2(p.x / Screen.width, p.y / Screen.height)))
			{
				joystickFinger = touch.fingerId;
				joystickCenter = p;
			}
			else if (lookFinger == NO_FINGER)
			{
				lookFinger = touch.fingerId;
				lookStart = lookLast = p;
				lookStartTime = Time.time;
				isDragged = false;
				isStaying = false;
				if (isDiggable)
				{
					// Called on the touch's first frame, before it is known whether it will be a
					// click or a hold.
					hand.OnInputTouchStayPre(p);
				}
			}
		}
	}

	private void HandleMockInput(MockInput mock, HandHolder hand)
	{
		// isMockStaying remembers the previous frame, so a mock hold gets Pre and Start once, then
		// Stay each frame, then End once when released.
		if (mock.isStaying && !isMockStaying)
		{
			isMockStaying = true;
			hand.OnInputTouchStayPre(mock.stayPosition);
			hand.OnInputTouchStayStart(mock.stayPosition);
		}
		else if (mock.isStaying)
		{
			hand.OnInputTouchStay(mock.stayPosition);
		}
		else if (isMockStaying)
		{
			isMockStaying = false;
			hand.OnInputTouchStayEnd(mock.stayPosition);
		}
	}

	// the game stopped or the player died: let go of every touch
	private void Release()
	{
		if (joystickFinger != NO_FINGER)
		{
			MonoInstance<World>.instance.player.moveInput = Vector2.zero;
		}
		// The dig is stopped only if one was under way; both fingers are then forgotten, so
		// touches still down after a pause begins are ignored until a new one begins.
		if (lookFinger != NO_FINGER && isStaying)
		{
			MonoInstance<World>.instance.handHolder.OnInputTouchStayEnd(lookLast);
		}
		joystickFinger = NO_FINGER;
		lookFinger = NO_FINGER;
	}

	public void OnBtDown(bool isPressed)
	{
		// Jump is held only while movement is allowed.
		MonoInstance<World>.instance.player.isJumpPressed = isPressed && isMovable;
	}

	public void OnBtUp()
	{
		MonoInstance<World>.instance.player.isJumpPressed = false;
	}

	public void OnBtCancel()
	{
		MonoInstance<World>.instance.player.isJumpPressed = false;
	}
}
