using System;

/// <summary>
/// The pause menu: Resume goes on, Quit loses the level.
/// </summary>
public class LevelPausePopup : IngamePopup
{
    public static void ShowPopup(LevelConfigAbstract level, Action onClose)
    {
        Show<LevelPausePopup>(level.GetShortTargetText(), onClose);
    }

    public void Resume()
    {
        Close();
    }

    public void Quit()
    {
        Hide();
        The.gameLogic.Lose(LostCondition.ManualLost);
    }
}
