/// <summary>
/// The levels server's answer for this player; admin opens the editor's tutorial and special modes.
/// </summary>
public static class ServerLevels
{
    public static bool admin;
}
