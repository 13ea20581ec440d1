using UnityEngine;

/// <summary>
/// A game-time timer; a new one has ended.
/// </summary>
public class Timer
{
    private float end;

    public bool IsEnded()
    {
        return Time.time >= end;
    }
}
