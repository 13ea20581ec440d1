/// <summary>
/// Four losing conditions with implicit values from zero, so reordering members shifts them.
/// </summary>
public enum LostCondition 
{
    TimeOut,
    MovesOut,
    ManualLost,
    FullField,
}
