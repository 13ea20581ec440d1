using UnityEngine;

/// <summary>
/// The score in the HUD.
/// </summary>
public class ScorePanel : MonoBehaviour
{
    public UILabel label;

    public void Sync()
    {
        SetScore(label, The.gameLogic.score, "{0}");
    }

    public static void SetScore(UILabel label, int score, string format)
    {
        label.text = string.Format(format, score);
    }
}
