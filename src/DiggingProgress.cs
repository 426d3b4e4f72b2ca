/*
 * Drives a digging indicator made of a fill sprite over a background sprite plus a spark particle
 * effect. Play and Stop switch both sprites and the sparks together, and SetProgress sets the
 * fill. ResetPosition places the bar over a block on the UI and moves the sparks to a world point.
 * Start caches the transforms, so it must run before ResetPosition.
 */
using UnityEngine;

public class DiggingProgress : MonoBehaviour
{
	public UISprite imgBackground;
	public UISprite imgForeground;
	public ParticleSystem particleSpark;
	public Camera mainCamera;
	public Camera uiCamera;
	public Transform trParent;
	private Transform trProgress;
	private Transform trParticle;
	
	private void Start ()
	{
		trProgress = imgBackground.transform;
		trParticle = particleSpark.transform;
	}
	
	public bool IsPlaying ()
	{
		return imgBackground.enabled || particleSpark.isPlaying;
	}
	
	public void SetProgress (float progress)
	{
		imgForeground.fillAmount = progress;
	}
	
	public void Play ()
	{
		imgBackground.enabled = imgForeground.enabled = true;
		particleSpark.Play ();
	}
	
	public void Stop ()
	{
		imgBackground.enabled = imgForeground.enabled = false;
		particleSpark.Stop ();
	}
	
	public void ResetPosition (Vector3i blockPosition, Vector3 position)
	{
		// Targets the centre of the block cell, e.g. block (2,5,7) becomes (2.5,5.5,7.5).
		Vector3 pos = new Vector3 (blockPosition.x + 0.5f, blockPosition.y + 0.5f, blockPosition.z + 0.5f);
		pos = mainCamera.WorldToViewportPoint (pos);
		// The viewport point keeps its depth, and the UI camera turns it back into a world point
		// in UI space.
		pos = uiCamera.ViewportToWorldPoint (pos);
		trProgress.localPosition = trParent.InverseTransformPoint (pos);
		trParticle.position = position;
	}
}
