/*
 * A single audio hub that plays game sounds through Unity AudioSources. Each play method first
 * checks GlobalData.soundSwitch (or musicSwitch for music) and returns silently when it is off.
 * Short overlapping effects draw a source from one of two pools through GetFreeAudioSource. Other
 * sounds share a dedicated source, so a new clip on that source replaces whatever it was playing.
 * Start makes the sources' enabled state match the global switches.
 */
using UnityEngine;

public class AudioManager : MonoInstance<AudioManager>
{
	/// <summary>
	/// Selects which pool GetFreeAudioSource searches.
	/// </summary>
	private enum AudioPoolType
	{
		Animal,
		Other,
	}

	/// <summary>
	/// Pool for overlapping animal sounds; otherAudioSourcePool serves pickups, arrows, dig-finish
	/// and magic sounds.
	/// </summary>
	public AudioSource[] animalAudioSourcePool;

	public AudioSource[] otherAudioSourcePool;

	/// <summary>
	/// Shared by the hit, jump-down and death sounds, so a later call cuts off an earlier one.
	/// </summary>
	public AudioSource playerAudioSource;

	public AudioSource buttonAudioSource;

	/// <summary>
	/// Shared by the looping dig sounds and the eat sound.
	/// </summary>
	public AudioSource digAudioSource;

    public AudioSource attackAudioSource;

    public AudioSource backgroundMusic;
    public AudioSource swimAudioSource;

    public AudioClip bowShootAudio;

    public AudioClip arrowHitAudio;

	public AudioClip digDirtAudio;

	public AudioClip digDirtFinishAudio;

	public AudioClip digMineAudio;

	public AudioClip digMineFinishAudio;

	public AudioClip digWoodAudio;

	public AudioClip digWoodFinishAudio;

	public AudioClip digGrassAudio;

	public AudioClip digGrassFinishAudio;

	public AudioClip foodAudio;

	public AudioClip toolBrokenAudio;

	public AudioClip playerHitAudio;

	public AudioClip playerJumpDownAudio;

	public AudioClip playerDeathAudio;

    public AudioClip fireShoot;
    public AudioClip fireHit;
    public AudioClip fireHeal;

    public AudioClip iceShoot;
    public AudioClip iceHit;
    public AudioClip iceArmor;

    public AudioClip arcaneShoot;
    public AudioClip arcaneHit;
    public AudioClip arcaneUltra;

    public AudioClip button;

    public AudioClip error;

    public AudioClip blockInterface;

    public AudioClip chestOpen;

    public AudioClip chestClose;

    public AudioClip doorSound;

    public AudioClip waterSound;

	public AudioClip pickUpAudioClip;

	/// <summary>
	/// Applies the stored switches so a disabled setting silences the sources from the start.
	/// </summary>
	void Start()
	{
        SetMusicEnable(GlobalData.musicSwitch);
        SetSoundEnable(GlobalData.soundSwitch);
    }

	public void SetMusicEnable(bool enable)
	{
		backgroundMusic.enabled = enable;
	}

	/// <summary>
	/// Covers every pooled source and each dedicated source except backgroundMusic, which
	/// SetMusicEnable handles on its own.
	/// </summary>
	public void SetSoundEnable(bool enable)
	{
		foreach (var animalAudioSource in animalAudioSourcePool)
			animalAudioSource.enabled = enable;

		foreach (var otherAudioSource in otherAudioSourcePool)
			otherAudioSource.enabled = enable;

		playerAudioSource.enabled = digAudioSource.enabled =
            buttonAudioSource.enabled = attackAudioSource.enabled = swimAudioSource.enabled= enable;
	}

	public void PlayAnimalAudio(AudioClip audioClip)
	{
		if (!GlobalData.soundSwitch)
			return;
		// A null clip is ignored, so callers may pass an animal's empty audio slot.
		if (audioClip == null)
			return;
		var source = GetFreeAudioSource(AudioPoolType.Animal);
		source.clip = audioClip;
		source.Play();
	}


    public void PlayPickUpAudio()
    {
		if (!GlobalData.soundSwitch)
			return;

		var source = GetFreeAudioSource(AudioPoolType.Other);
		source.clip = pickUpAudioClip;
		source.Play();
    }

    public void PlayEatAudio()
    {
		if (!GlobalData.soundSwitch)
			return;

		// Uses digAudioSource, so eating and digging interrupt each other, and StopEatAudio and
		// StopDigAudio both stop whatever that source is playing.
		digAudioSource.clip = foodAudio;
		digAudioSource.Play();
	}

	public void StopEatAudio()
	{
	    // Stop calls are also skipped while the sound switch is off.
	    if (!GlobalData.soundSwitch)
	        return;

		digAudioSource.Stop ();
	}

    public void PlayArrowShootAudio()
    {
        if (!GlobalData.soundSwitch)
            return;
        var source = GetFreeAudioSource(AudioPoolType.Other);
        source.clip = bowShootAudio;
        source.Play();
    }

    public void PlayArrowHitAudio()
    {
        if (!GlobalData.soundSwitch)
            return;
        var source = GetFreeAudioSource(AudioPoolType.Other);
        source.clip = arrowHitAudio;
        source.Play();
    }

	public void PlayDigAudio(DiggingType digType)
	{
	    if (!GlobalData.soundSwitch)
	        return;

		// Tree, Stone and Dirt have their own clips; any other digging type falls back to the
		// grass clip.
		if (digType == DiggingType.Tree)
			digAudioSource.clip = digWoodAudio;
		else if (digType == DiggingType.Stone)
			digAudioSource.clip = digMineAudio;
		else if (digType == DiggingType.Dirt)
			digAudioSource.clip = digDirtAudio;
		else
			digAudioSource.clip = digGrassAudio;

		digAudioSource.Play ();
	}

	public void StopDigAudio()
	{
	    if (!GlobalData.soundSwitch)
	        return;

		digAudioSource.Stop ();
	}

	public void PlayDigFinishAudio(DiggingType digType)
	{
	    if (!GlobalData.soundSwitch)
	        return;

		// The finish sound uses a pooled source, so it can overlap the dig loop on digAudioSource.
		var source = GetFreeAudioSource (AudioPoolType.Other);
		if (digType == DiggingType.Tree)
			source.clip = digWoodFinishAudio;
		else if (digType == DiggingType.Stone)
			source.clip = digMineFinishAudio;
		else if (digType == DiggingType.Dirt)
			source.clip = digDirtFinishAudio;
		else
			source.clip = digGrassFinishAudio;
		source.Play ();
	}

	public void PlayPlayerHitAudio()
	{
	    if (!GlobalData.soundSwitch)
	        return;

	    playerAudioSource.clip = playerHitAudio;
		playerAudioSource.Play ();
	}

	public void PlayJumpDownAudio()
	{
	    if (!GlobalData.soundSwitch)
	        return;

	    playerAudioSource.clip = playerJumpDownAudio;
		playerAudioSource.Play ();
	}

	public void PlayPlayerDeathAudio()
	{
	    if (!GlobalData.soundSwitch)
	        return;

	    playerAudioSource.clip = playerDeathAudio;
		playerAudioSource.Play ();
	}

	/// <summary>
	/// Returns the first idle source in array order. If every source is busy it picks one at
	/// random, and the caller's new clip replaces that source's sound.
	/// </summary>
	private AudioSource GetFreeAudioSource(AudioPoolType poolType)
	{
		var pool = poolType == AudioPoolType.Animal ? animalAudioSourcePool : otherAudioSourcePool;
		for (int i = 0; i < pool.Length; i++)
		{
			if (!pool[i].isPlaying)
				return pool[i];
		}
		return pool[Random.Range(0, pool.Length)];
	}

    public void PlayMagicAudio(ProjectileType type)
    {
        if (!GlobalData.soundSwitch)
            return;

        var source = GetFreeAudioSource(AudioPoolType.Other);
        // Cleared first so a projectile type with no mapping leaves the source silent instead of
        // replaying its previous clip.
        source.clip = null;
        if (type == ProjectileType.Fireball)
        {
            source.clip = fireShoot;
        }
        else if (type == ProjectileType.IceLance)
        {
            source.clip = iceShoot;
        }
        else if (type == ProjectileType.Arcana)
        {
            source.clip = arcaneShoot;
        }
        if(source.clip != null)
            source.Play();
    }

    /// <summary>
    /// Overload for gain effects: Heal, Defence and Hypnosis map to the fire, ice and arcane clips.
    /// </summary>
    public void PlayMagicAudio(GainType type)
    {
		if (!GlobalData.soundSwitch)
			return;

		var source = GetFreeAudioSource(AudioPoolType.Other);
		source.clip = null;
        if (type == GainType.Heal)
        {
            source.clip = fireHeal;
        }
        else if (type == GainType.Defence)
        {
            source.clip = iceArmor;
        }
        else if (type == GainType.Hypnosis)
        {
            source.clip = arcaneUltra;
        }
		if(source.clip != null)
			source.Play();
	}

    public void PlayMagicHit(ProjectileType type)
    {
		if (!GlobalData.soundSwitch)
			return;

		var source = GetFreeAudioSource(AudioPoolType.Other);
        source.clip = null;
        if (type == ProjectileType.Fireball)
        {
            source.clip = fireHit;
        }
        else if (type == ProjectileType.IceLance)
        {
            source.clip = iceHit;
        }
        else if (type == ProjectileType.Arcana)
        {
            source.clip = arcaneHit;
        }
		if (source.clip != null)
			source.Play();
	}


    /// <summary>
    /// Gated by musicSwitch rather than soundSwitch, as is StopDungeonMusic.
    /// </summary>
    public void PlayDungeonMusic()
    {
	    if (!GlobalData.musicSwitch)
	    return;

		backgroundMusic.Play();
    }

    public void PlaySwimSound()
    {
	    if (!GlobalData.soundSwitch)
	    	return;

		swimAudioSource.Play();
    }

	public void StopSwimSound()
	{
	    if (!GlobalData.soundSwitch)
	    	return;
		swimAudioSource.Stop();
	}

	public void StopDungeonMusic()
	{
	    if (!GlobalData.musicSwitch)
	        return;

        backgroundMusic.Stop();
    }

    public void PlayButtonSound()
    {
		if (!GlobalData.soundSwitch)
			return;

        // buttonAudioSource also plays the error, block, water, chest and door sounds; each call
        // replaces the current one.
        buttonAudioSource.clip = button;
        buttonAudioSource.Play();
    }

    public void PlayButtonError()
    {
		if (!GlobalData.soundSwitch)
			return;

		buttonAudioSource.clip = error;
        buttonAudioSource.Play();
    }

    public void PlayBlockInterface()
    {
	    if (!GlobalData.soundSwitch)
	    return;

		buttonAudioSource.clip = blockInterface;
        buttonAudioSource.Play();
    }

    public void PlayBlockWater()
    {
	    if (!GlobalData.soundSwitch)
	    return;

		buttonAudioSource.clip = waterSound;
        buttonAudioSource.Play();
    }

    public void PlayChestOpen()
    {
	    if (!GlobalData.soundSwitch)
	    return;

		buttonAudioSource.clip = chestOpen;
        buttonAudioSource.Play();
    }

    public void PlayChestClose()
    {
	    if (!GlobalData.soundSwitch)
	    return;

		buttonAudioSource.clip = chestClose;
        buttonAudioSource.Play();
    }

    public void PlayDoor()
    {
	    if (!GlobalData.soundSwitch)
	    return;

		buttonAudioSource.clip = doorSound;
        buttonAudioSource.Play();
    }

    public void PlayAttack(AudioClip audioClip)
    {
		if(!GlobalData.soundSwitch)
			return;
        // Unlike the other dedicated sources, a request that arrives while an attack sound is
        // playing is dropped instead of interrupting it.
        if (attackAudioSource.isPlaying)
            return;

		attackAudioSource.clip = audioClip;
        attackAudioSource.Play();
    }
}
