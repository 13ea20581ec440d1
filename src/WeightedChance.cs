using System.Collections.Generic;

/// <summary>
/// Draws a kind by weight among the kinds allowed now: a kind comes only after its offset of draws,
/// at least its interval of draws apart and at most its limit of times (0: no limit). With none
/// allowed, the default comes.
/// </summary>
public class WeightedChance
{
    private class Entry
    {
        public ItemKind value;
        public float weight;
        public int offset, interval, limit, times;
        public int last = -1;
    }

    private readonly ItemKind defaultValue;
    private readonly List<Entry> entries = new List<Entry>();
    private int draws;

    public WeightedChance(ItemKind defaultValue)
    {
        this.defaultValue = defaultValue;
    }

    public void Add(ItemKind value, float weight, int offset, int interval, int limit = 0)
    {
        entries.Add(new Entry { value = value, weight = weight, offset = offset, interval = interval, limit = limit });
    }

    public int GetValue()
    {
        var allowed = entries.FindAll(e => e.weight > 0 && draws >= e.offset
            && (e.last < 0 || draws - e.last >= e.interval) && (e.limit == 0 || e.times < e.limit));
        float total = 0;
        foreach (var e in allowed)
            total += e.weight;
        var result = defaultValue;
        float roll = UnityEngine.Random.Range(0f, total);
        foreach (var e in allowed)
        {
            roll -= e.weight;
            if (roll < 0 || e == allowed[allowed.Count - 1])
            {
                result = e.value;
                e.times++;
                e.last = draws;
                break;
            }
        }
        draws++;
        return (int)result;
    }
}
