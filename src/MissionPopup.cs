using System;

/// <summary>
/// The level's goal in full.
/// </summary>
public class MissionPopup : IngamePopup
{
    public static void ShowPopup(LevelConfigAbstract level, Action onClose)
    {
        Show<MissionPopup>(level.GetFullTargetText(), onClose);
    }
}
