using UnityEngine;

/// <summary>
/// The music player: one source playing the track's clip.
/// </summary>
public static class Music
{
    private static AudioSource source;

    public static void Play(MusicTrackKind track, bool loop = true)
    {
        if (source == null)
            source = new GameObject("Music").AddComponent<AudioSource>();
        source.clip = new AudioClip { name = "Music" + track };
        source.loop = loop;
        source.Play();
    }
}
