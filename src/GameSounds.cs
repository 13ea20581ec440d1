/*
 * Plays game audio. Clips are set on fields and grouped in Init into lookup tables by event type,
 * and by item kind for appear, destroy and bear movement sounds. One-shot requests look up a clip
 * and pass it to SoundUtils.PlaySound, logging a warning when nothing is found. Looping sounds
 * work differently: each type gets its own AudioSource on this GameObject. That source is created
 * by PlayRepeatable, reused by later calls, paused by PauseRepeatable and destroyed by
 * StopRepeatable.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameSounds : MonoBehaviour
{
    public enum SoundType
    {
        None,
        GameStart,
        GameWon,
        GameLost,
        TargetMet,
        Combo,
        SuperCombo,
        PlaceOnPlate,
        PrePlant
    }

    public static GameSounds instance;

    /// <summary>
    /// SoundType.None has no entry, so asking for it always yields a null clip.
    /// </summary>
    Dictionary<SoundType, AudioClip> soundMap;

    Dictionary<ItemKind, AudioClip> appearSounds;
    Dictionary<ItemKind, AudioClip> destroySounds;
    Dictionary<ItemKind, AudioClip> bearMovementSounds;

	public AudioClip gameStart, gameWon, gameLost, targetMet, combo, superCombo, placeOnPlate;

    public AudioClip prePlant;

    public AudioClip appearGrass, appearBush, appearTree, appearHut, appearHouse, appearMansion, appearCastle;
    public AudioClip appearBear, appearBearDiagonal, appearBearJumping, appearBearKnight;
    public AudioClip appearChocolate, appearCrystal;

    public AudioClip bearMovement, bearDiagonalMovement, bearJumpingMovement, bearKnightMovement;

    public AudioClip destroyRock, destroyJelly, destroyChocolate;

    void Awake()
    {
        instance = this;
		// All lookups depend on the dictionaries built here, so the play methods need Awake to
		// have run first.
		Init();
    }

	private void Init()
	{
		soundMap = new Dictionary<SoundType, AudioClip>()
		{
			{SoundType.GameStart, gameStart},
			{SoundType.GameWon, gameWon},
			{SoundType.GameLost, gameLost},
			{SoundType.TargetMet, targetMet},
			{SoundType.Combo, combo},
			{SoundType.SuperCombo, superCombo},
			{SoundType.PrePlant, prePlant},
			{SoundType.PlaceOnPlate, placeOnPlate},
		};

		appearSounds = new Dictionary<ItemKind, AudioClip>()
		{
			{ItemKind.Grass, appearGrass},
			{ItemKind.Bush, appearBush},
			{ItemKind.Tree, appearTree},
			{ItemKind.Hut, appearHut},
			{ItemKind.House, appearHouse},
			{ItemKind.Mansion, appearMansion},
			{ItemKind.Castle, appearCastle},
			{ItemKind.Bear, appearBear},
			{ItemKind.DiagonalBear, appearBearDiagonal},
			{ItemKind.JumpingBear, appearBearJumping},
			{ItemKind.KnightBear, appearBearKnight},
			{ItemKind.Crystal, appearCrystal},
			{ItemKind.Chocolate, appearChocolate},
			{ItemKind.ChocolateOoze, appearChocolate},
		};
		destroySounds = new Dictionary<ItemKind, AudioClip>()
		{
			{ItemKind.Rock, destroyRock},
			{ItemKind.Chocolate, destroyChocolate},
			{ItemKind.ChocolateOoze, destroyChocolate},
			{ItemKind.Jelly, destroyJelly},
			{ItemKind.Jelly2, destroyJelly},
		};
		bearMovementSounds = new Dictionary<ItemKind, AudioClip>()
		{
			{ItemKind.Bear, bearMovement},
			{ItemKind.DiagonalBear, bearDiagonalMovement},
			{ItemKind.JumpingBear, bearJumpingMovement},
			{ItemKind.KnightBear, bearKnightMovement},
		};
	}

    public void PlaySound(SoundType type, float volume = 1)
    {
        var clip = GetClip(type);

        if (clip == null)
        {
			// None is the one type that returns quietly with no warning.
			if (type != SoundType.None) Debug.LogWarning("No sound found: " + type);
            return;
        }

		SoundUtils.PlaySound(clip, volume);
    }

    public void PlayAppearSound(ItemKind kind, float volume = 1)
    {
        AudioClip clip;
        if(appearSounds.TryGetValue(kind, out clip) && clip != null)
        {
			SoundUtils.PlaySound(clip, volume);
        }
        else{Debug.LogWarning("No appear sound found for " + kind);}
    }

    public void PlayDestroySound(ItemKind kind, float volume = 1)
    {
        AudioClip clip;
        if (destroySounds.TryGetValue(kind, out clip) && clip != null)
        {
			SoundUtils.PlaySound(clip, volume);
        }
        else { Debug.LogWarning("No destroy sound found for " + kind); }
    }

    public void PlayMovementSound(ItemKind kind, float volume = 1)
    {
        AudioClip clip;
        if (bearMovementSounds.TryGetValue(kind, out clip) && clip != null)
        {
			SoundUtils.PlaySound(clip, volume);
        }
        else { Debug.LogWarning("No appear sound found for " + kind); }
    }

    public AudioClip GetClip(SoundType type)
    {
        AudioClip clip;
        // On a miss TryGetValue sets clip to null, which the callers treat as "no sound".
        soundMap.TryGetValue(type, out clip);
        return clip;
    }

	/// <summary>
	/// Each GameSounds keeps its own list, since its sources go with it when its scene ends. It
	/// holds at most one entry per type, because a repeat request reuses the existing entry.
	/// </summary>
	List<RepeatableSound> repeatable = new List<RepeatableSound>();
	public  void PlayRepeatable(SoundType type)
	{
		foreach(var sound in repeatable)
		{
			// An existing entry is reused, which keeps one source per type. The source is started
			// only when it is not already playing, so a repeated call never restarts a running
			// loop.
			if(sound.type == type) 
			{
				if(!sound.source.isPlaying) sound.source.Play();
				return;
			}
		}

		var clip = GetClip(type);
		// Nothing is stored when the clip is missing, so a later call looks the type up again.
		if(clip == null)return;

		// Each looping sound gets its own AudioSource, so pausing or stopping one type leaves the
		// others playing.
		var source = gameObject.AddComponent<AudioSource>();
		source.loop = true;
		source.clip = clip;
		source.Play();

		var repeatableSound = new RepeatableSound()
		{
			clip = clip,
			type = type,
			source = source
		};
		repeatable.Add(repeatableSound);
	}

	public  void PauseRepeatable(SoundType type)
	{
		Debug.Log("Pause");
		foreach(var sound in repeatable)
		{
			// Matches every entry of the type, though PlayRepeatable keeps at most one.
			if(sound.type == type) sound.source.Pause();
		}
	}

	public  void StopRepeatable(SoundType type)
	{
		Debug.Log("Stop");
		foreach(var sound in repeatable)
		{
			if(sound.type == type) 
			{
				// The component is destroyed and its entry removed, so the next PlayRepeatable for
				// this type builds a fresh source. The method returns at once because List
				// enumeration throws if it continues after Remove.
				Destroy(sound.source);
				repeatable.Remove(sound);
				return;
			}
		}
	}

	/// <summary>
	/// Links a sound type to the looping AudioSource created for it and to the clip that source
	/// plays.
	/// </summary>
	public class RepeatableSound
	{
		public SoundType type;
		public AudioClip clip;
		public AudioSource source;
	}
}
