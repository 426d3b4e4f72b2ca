using UnityEngine;
using System.Collections.Generic;

public class EntityPathMove : MonoBehaviour
{
	public List<Vector3> pathPosList = new List<Vector3>();
	public Entity entity;
	public int index;
	public Vector3 curStart;
	void Start ()
	{
		// Starts at 1 on the assumption that the entity begins at pathPosList[0]. The list needs
		// at least two points, or Update indexes out of range.
		index = 1;
		curStart = entity.pos;
	}
	
	void Update ()
	{
		Vector3 target = pathPosList [index];
		Vector3 verticalUnit = (target - curStart).normalized;
		entity.velocity.x = verticalUnit.x * entity.moveSpeed;
		entity.velocity.z = verticalUnit.z * entity.moveSpeed;
		Quaternion targetRot = Quaternion.LookRotation(new Vector3 (verticalUnit.x,0,verticalUnit.z));
		entity.transform.rotation = Quaternion.Lerp(entity.transform.rotation, 
		                               targetRot, Time.deltaTime * 5);
		if (IsArriveTarget(target,entity.pos))
		{
			curStart = pathPosList[index];
			index ++;
			if(index >= pathPosList.Count)
			{
				enabled = false;
			}
		}
	}
	/// <summary>
	/// Determines whether this instance is arrive target the specified targetPos curPos.
	/// </summary>
	/// <returns><c>true</c> if this instance is arrive target the specified targetPos curPos; otherwise, <c>false</c>.</returns>
	/// <param name="targetPos">Target position.</param>
	/// <param name="curPos">Current position.</param>
	public bool IsArriveTarget(Vector3 targetPos,Vector3 curPos)
	{
		// A negative dot product means the entity has passed the target along the segment, which
		// catches overshoot on large frame steps. The second test is for being within about 0.03
		// units.
		return Vector3.Dot(targetPos - curStart, targetPos - curPos) < 0  || Vector3.SqrMagnitude(targetPos - curPos) < 0.001f;
	}
}
