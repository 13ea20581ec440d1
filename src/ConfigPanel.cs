using UnityEngine;

/// <summary>
/// The options panel of the level scene.
/// </summary>
public class ConfigPanel : MonoBehaviour
{
    public static ConfigPanel instance;
    public GameObject optionsButton;

    void Awake()
    {
        instance = this;
    }
}
