using UnityEngine;

/// <summary>
/// The move limit's fill: the share of the moves that is left.
/// </summary>
public class MovesPanel : MonoBehaviour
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
        fill.fillAmount = limit > 0 ? Mathf.Clamp01((float)The.gameLogic.MovesLeft / limit) : 0f;
    }
}
