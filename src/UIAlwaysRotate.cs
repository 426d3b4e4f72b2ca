/*
 * Spins the object around its local forward axis at rotateSpeed degrees per second.
 */
using UnityEngine;

public class UIAlwaysRotate : MonoBehaviour
{
	public float rotateSpeed;
	
	void Update ()
	{
		transform.Rotate (Vector3.forward, rotateSpeed * Time.deltaTime);
	}
}
