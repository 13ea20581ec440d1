/*
 * Plays a clip once at the world origin at the given volume.
 */
using UnityEngine;

public static class SoundUtils
{
    public static void PlaySound(AudioClip clip, float volume)
    {
        AudioSource.PlayClipAtPoint(clip, Vector3.zero, volume);
    }
}
