using UnityEngine;

// A touch held still on the screen that a tutorial makes instead of the player (InputHandler reads it)
public class MockInput
{
	public bool isStaying;

	public Vector2 stayPosition;

	public void SetStayPosition(Vector2 position)
	{
		isStaying = true;
		stayPosition = position;
	}

	public void CancelInput()
	{
		isStaying = false;
	}
}
