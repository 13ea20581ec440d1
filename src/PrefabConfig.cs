using UnityEngine;

/// <summary>
/// A template under a name.
/// </summary>
[System.Serializable]
public class PrefabConfig
{
    public string name;
    public GameObject prefab;
}
