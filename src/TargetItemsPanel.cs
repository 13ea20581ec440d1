using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The goal panel of the target-item goals: one counter per target of the level, made from the
/// UI's target item template.
/// </summary>
public class TargetItemsPanel : MonoBehaviour
{
    private readonly List<TargetItem> items = new List<TargetItem>();

    public void Sync()
    {
        if (items.Count != The.level.TargetCandies.Count)
        {
            foreach (var old in items)
                Destroy(old.gameObject);
            items.Clear();
            foreach (var target in The.level.TargetCandies)
            {
                var item = (TargetItem)Instantiate(The.ui.targetItemPrefab);
                item.transform.parent = transform;
                item.itemCount = target;
                items.Add(item);
            }
        }
        foreach (var item in items)
            item.Sync();
    }
}
