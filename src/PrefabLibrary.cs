using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The templates a scene registers, by name.
/// </summary>
public static class PrefabLibrary
{
    public static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

    public static void Add(List<PrefabConfig> configs)
    {
        foreach (var config in configs)
            prefabs[config.name] = config.prefab;
    }
}
