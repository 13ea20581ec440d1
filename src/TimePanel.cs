using UnityEngine;

/// <summary>
/// The time limit's fill: the share of the time that is left.
/// </summary>
public class TimePanel : MonoBehaviour
{
    public UISprite fill;
    private int limit;

    public void SetLimit(int limit)
    {
        this.limit = limit;
        Sync();
    }

    public void Sync()
    {
        fill.fillAmount = limit > 0 ? Mathf.Clamp01((float)The.gameLogic.TimeLeft / limit) : 0f;
    }
}
