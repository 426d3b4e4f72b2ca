/*
 * Copies the target's position every frame while a target is set. With autoDestruct, each enable
 * starts a timer that deactivates the object and its children after destructTime seconds without
 * destroying them.
 */
using UnityEngine;
using System.Collections;

public class TargetFollow : MonoBehaviour
{
	public Transform target;
	public bool autoDestruct;
	public float destructTime;
	
	private void OnEnable ()
	{
		if (autoDestruct) {
			StartCoroutine (Destruct ());
		}
	}
	
	private void Update ()
	{
		if (target != null)
			transform.position = target.position;
	}
	
	IEnumerator Destruct ()
	{
		yield return new WaitForSeconds (destructTime);
		gameObject.SetActiveRecursively (false);
	}
}
