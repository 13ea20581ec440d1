/*
 * Holds static lobby settings: a version string, a server base address and a read-only servers
 * URL.
 */
using LockstepServerPackage;

public static class ServerSetup
{
    internal static string LobbyVersion = "1";
    internal static string LobbyServerAddress = "http://lobby.example:8080/cop/rest/";
    public static readonly string LobbyServersUrl = string.Empty;
}
