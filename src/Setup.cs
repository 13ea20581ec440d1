using UnityEngine;

/// <summary>
/// How a game is set up: its lobby server, its default save, and how progress and levels are read.
/// </summary>
public abstract class Setup
{
    public abstract bool levelUpdatesEnabled { get; }
    public abstract string LobbyServerAddress { get; }
    public abstract ProgressAbstract CreateDefaultSave();
    public abstract ProgressAbstract DeserializeProgress(string json);
    public abstract LevelConfigAbstract DeserializeLevelConfig(string json, GameObject go, out LevelConfigAbstract result);
}
