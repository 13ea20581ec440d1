using System;
using UnityEngine;

/// <summary>
/// The text of a tutorial step, shown at a point of the board while the player plays the step.
/// </summary>
public class TutorialScreen : IngamePopup
{
    private static TutorialScreen current;
    public Vector3 position;

    protected override bool Blocks
    {
        get { return false; }
    }

    /// <summary>
    /// Shows nothing, and returns false, for TutorialKind.None.
    /// </summary>
    public static bool ShowPopup(TutorialKind kind, Vector3 position, Action onClose)
    {
        CloseTutorialPopup();
        if (kind == TutorialKind.None)
            return false;
        current = Show<TutorialScreen>(Localization.Get("Tutorial" + kind), onClose);
        current.position = position;
        return true;
    }

    public static void CloseTutorialPopup()
    {
        if (current != null)
            current.Hide();
        current = null;
    }
}
