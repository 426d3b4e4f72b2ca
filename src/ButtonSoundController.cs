/*
 * Holds one button AudioSource, enabled on Start to match GlobalData.soundSwitch; Play does
 * nothing while that switch is off.
 */
using UnityEngine;

public class ButtonSoundController : MonoInstance<ButtonSoundController> 
{
	public AudioSource buttonAudio;
	
	void Start()
	{
        buttonAudio.enabled = GlobalData.soundSwitch;
    }
	
	public void Play()
	{
        if (!GlobalData.soundSwitch)
            return;
        buttonAudio.Play();
	}

	public void SetEnable(bool enable)
	{	
		buttonAudio.enabled = enable;
	}
}
