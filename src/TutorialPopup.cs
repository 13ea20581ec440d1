using System;

/// <summary>
/// How to play.
/// </summary>
public class TutorialPopup : IngamePopup
{
    public static void ShowPopup(Action onClose)
    {
        Show<TutorialPopup>(Localization.Get("TutorialHowToPlay"), onClose);
    }
}
