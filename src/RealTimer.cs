using UnityEngine;

/// <summary>
/// Ends after the given seconds of real time, whatever the time scale.
/// </summary>
public class RealTimer
{
    private readonly float end;

    public RealTimer(float seconds)
    {
        end = Time.realtimeSinceStartup + seconds;
    }

    public bool IsEnded()
    {
        return Time.realtimeSinceStartup >= end;
    }
}
