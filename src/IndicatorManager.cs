/*
 * Keeps four indicator positions, one for each Type value, in world x/z and moves the indicator
 * transforms to world minus the world's centerAxis, so they stay fixed in the world when the axis
 * moves. Register, ShowIndicator and HideIndicator all re-run ResetPositionByCenterAxis. An
 * indicator is active only while indicators are shown and its slot has been registered.
 */
using UnityEngine;

// The landmarks the player sets with the indicator items, one of each colour, kept in world coordinates
public class IndicatorManager : MonoInstance<IndicatorManager>
{
	public enum Type
	{
		White,
		Red,
		Yellow,
		Blue
	}

	public Transform[] indicators = new Transform[0];

	private Vector2[] worldPositions = new Vector2[4];

	private bool[] registered = new bool[4];

	private bool isShown = true;

	public void Register(Type type, Vector2 position)
	{
		Vector3i axis = MonoInstance<World>.instance.centerAxis;
		// The given position is relative to the current axis, so adding axis x and z stores it as
		// world coordinates; the Vector2's y holds world z.
		worldPositions[(int)type] = new Vector2(position.x + axis.x, position.y + axis.z);
		registered[(int)type] = true;
		ResetPositionByCenterAxis();
	}

	public void ResetPositionByCenterAxis()
	{
		Vector3i axis = MonoInstance<World>.instance.centerAxis;
		for (int i = 0; i < indicators.Length; i++)
		{
			Vector3 pos = indicators[i].position;
			// indicators[i] pairs with Type value i and with slot i of the two four-slot arrays;
			// the transform keeps its own height.
			indicators[i].position = new Vector3(worldPositions[i].x - axis.x, pos.y, worldPositions[i].y - axis.z);
			indicators[i].gameObject.active = isShown && registered[i];
		}
	}

	public void ShowIndicator()
	{
		isShown = true;
		ResetPositionByCenterAxis();
	}

	public void HideIndicator()
	{
		isShown = false;
		ResetPositionByCenterAxis();
	}
}
