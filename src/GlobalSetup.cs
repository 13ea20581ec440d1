/// <summary>
/// Settings for the whole game: cheats (the F-keys of GameLogic) and the time scale.
/// </summary>
public static class GlobalSetup
{
    public static bool cheats;

    public static float GetTimeScale()
    {
        return 1f;
    }

    /// <summary>
    /// The project settings belong to the engine's editor, which is not part of this build.
    /// </summary>
    public static void CheckProjectSettings()
    {
    }
}
