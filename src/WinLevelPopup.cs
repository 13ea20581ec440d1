using System;

/// <summary>
/// The level is won: its score and stars; OK goes on.
/// </summary>
public class WinLevelPopup : IngamePopup
{
    public static void ShowPopup(Action onClose)
    {
        Show<WinLevelPopup>(string.Format(Localization.Get("LevelWon"), The.gameLogic.score, ProgressLogic.GetStars(The.level)), onClose);
    }
}
