using UnityEngine.SceneManagement;

/// <summary>
/// Moves between the scenes: the game scene plays a level, the map is where a level is left for.
/// </summary>
public class TheScenesLogic
{
    public void PlayLevel()
    {
        SceneManager.LoadScene("Game");
    }

    public void QuitGame()
    {
        SceneManager.LoadScene("Map");
    }
}
