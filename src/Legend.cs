using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows what a merge makes: the kinds of the group and the result, by their sprite names.
/// </summary>
public class Legend : MonoBehaviour
{
    public UILabel label;

    public void Set3x(ItemKind kind)
    {
        SetCombo(new List<ItemKind> { kind, kind, kind }, kind.GetUpgrade(), false);
    }

    public void SetCombo(List<ItemKind> combo, ItemKind result, bool super)
    {
        var sprites = combo.ConvertAll(kind => GameLogic.GetSprite(kind));
        label.text = result == ItemKind.None ? sprites[0] : string.Join(" + ", sprites) + " = " + GameLogic.GetSprite(result, super);
    }
}
