/*
 * Display helpers for items: every kind is one cell wide and one cell high, and counts are shown
 * as number, bracketed kind and a localized name or unit.
 */
using System;
using UnityEngine;
public static class CandyHelper
{
    public static void GetCandyDimensions(ItemKind itemKind, out int width, out int height)
    {
        width = height = 1;
    }

    public static string GetItemCountDescription(this ItemCount item)
    {
        // Negative counts are shown as 0.
        int count = Mathf.Max(0, item.Count);
        string itemKind = "[" + item.ItemKind + "]";
        if (item.ItemKind == ItemKind.None)
            return count + " " + itemKind + " " + Localization.Get("ItemKind" + item.ItemKind);
        return count + " " + itemKind + " " + LanguageUtils.GetUnits(count, "ItemKind" + item.ItemKind);
    }
}
