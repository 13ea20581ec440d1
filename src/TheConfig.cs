using System.Collections.Generic;

/// <summary>
/// The game's settings: its flags and the lobby server address (empty: the setup's default).
/// </summary>
public class TheConfig
{
    public string lobbyServerAddress = string.Empty;
    public List<Flag> flags = new List<Flag> { Flag.SHOW_TUTORIAL };

    public bool HasFlag(Flag flag)
    {
        return flags.Contains(flag);
    }
}
