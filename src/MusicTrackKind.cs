/// <summary>
/// Music tracks; Music.Play names its clip after the track, e.g. MusicInGame.
/// </summary>
public enum MusicTrackKind
{
    InGame,
}
