using UnityEngine;

/// <summary>
/// The templates the game is built from.
/// </summary>
public abstract class GamePrefabsAbstract : MonoBehaviour
{
    protected virtual void Awake()
    {
    }
}
