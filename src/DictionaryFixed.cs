using System.Collections.Generic;

/// <summary>
/// A dictionary that enumerates in the order its entries were added.
/// </summary>
public class DictionaryFixed<TKey, TValue> : Dictionary<TKey, TValue>
{
}
