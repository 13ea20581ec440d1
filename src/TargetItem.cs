using UnityEngine;

/// <summary>
/// A goal counter: Sync takes the new count and shows it in the count label, in the zero colour
/// when nothing is left; an item target also shows its kind.
/// </summary>
public class TargetItem : MonoBehaviour
{
    public UILabel count;
    public UISprite icon;
    public Color colorZero;
    public Color colorMany;
    public ItemCount itemCount;

    protected int newCount;
    protected int currentCount;

    public void Sync()
    {
        SetNewCount();
        currentCount = newCount;
        SyncLabels();
    }

    public virtual void SetNewCount()
    {
        if (itemCount != null)
            newCount = Mathf.Max(0, itemCount.Count);
    }

    public virtual void SyncLabels()
    {
        if (icon != null && itemCount != null)
            icon.spriteName = GameLogic.GetSprite(itemCount.ItemKind);
        if (count != null)
        {
            count.text = currentCount.ToString();
            count.color = currentCount <= 0 ? colorZero : colorMany;
        }
    }
}
