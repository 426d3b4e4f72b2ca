/*
 * Each frame turns the object toward cameraTr; with onlyAroundYAxis it only turns around Y and
 * stays upright.
 */
using UnityEngine;

public class AlwaysFaceToCamera : MonoBehaviour
{
	public Transform cameraTr;
	public bool onlyAroundYAxis = false;
	
	void Update ()
	{
		if (!onlyAroundYAxis) {
			transform.LookAt(cameraTr);
		} else {
			Vector3 v = cameraTr.position - transform.position;
			// Removing the height difference keeps the look direction horizontal.
			v.y = 0;
			transform.rotation = Quaternion.LookRotation(v);
		}
	}
}
