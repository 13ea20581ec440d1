/*
 * Game setup that enables level updates, takes the lobby address from config with a built-in
 * fallback, and builds or reads progress and level data through Progress and LevelConfig.
 */
using UnityEngine;

public class SetupTriple : Setup
{
	public override bool levelUpdatesEnabled {get {return true;}}

	public override string LobbyServerAddress
	{
		get
		{
			if (!string.IsNullOrEmpty(The.config.lobbyServerAddress))
				return The.config.lobbyServerAddress;
			return "http://lobby.example:8080/cop/rest/";
		}
	}
	
	
	public override ProgressAbstract CreateDefaultSave()
	{
		return Progress.CreateDefaultSave();
	}
	
	
	public override ProgressAbstract DeserializeProgress(string json)
	{
		return Progress.Deserialize(json);
	}
	
	
	public override LevelConfigAbstract DeserializeLevelConfig(string json, GameObject go, out LevelConfigAbstract result)
	{
		// Deserialize fills the newly added component; the component is returned.
		var component = go.AddComponent<LevelConfig>();
		
		result = LevelConfig.Deserialize(json, component);
		return component;
	}
}
