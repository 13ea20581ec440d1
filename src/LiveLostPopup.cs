using System;

/// <summary>
/// The level is lost: why, and the goal. OK calls back, or quits the level when no one listens.
/// </summary>
public class LiveLostPopup : IngamePopup
{
    public static void ShowPopup(LostCondition lostCondition, Action onClose)
    {
        Show<LiveLostPopup>(The.level.GetLostTargetText(lostCondition), onClose ?? The.scenesLogic.QuitGame);
    }
}
