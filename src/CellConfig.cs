/*
 * Holds one board cell's starting setup (item, color, availability, passability, lives) and
 * converts it to and from a Boomlagoon JSON object. Deserialize parses text and hands the object
 * to DeserializeJson, while Serialize turns the object from SerializeJson into text. In both
 * directions each field access sits inside a PintHelper push/pop pair carrying that field's member
 * name.
 */
using UnityEngine;

[System.Serializable]
public class CellConfig
{
	public ItemKind startItem;						// Start Item
	public ColorKind startColor;					// Start Item Color
	public bool isAvalable = true;
	public bool isPassable = true;
	public int lives = 1;

	#region Serialization

	/// <summary>
	/// If the parsed object is null, DeserializeJson returns null as well.
	/// </summary>
	public static CellConfig Deserialize(string s)
	{
		return DeserializeJson(Boomlagoon.JSON.JsonObject.Parse(s));
	}
	
	public static CellConfig DeserializeJson(Boomlagoon.JSON.JsonObject source)
	{
		if (source == null)
		{
			return null;
		}
		
		CellConfig result = new CellConfig();

		// The key strings must match those written by SerializeJson, including the spelling
		// isAvalable, or saved cells stop loading.
		PintHelper.PushMemberName("isAvalable");
		result.isAvalable = source.GetBoolean("isAvalable");
		PintHelper.PopMemberName();
		
		PintHelper.PushMemberName("isPassable");
		result.isPassable = source.GetBoolean("isPassable");
		PintHelper.PopMemberName();
		
		PintHelper.PushMemberName("startItem");
		// None is set before the try, so an empty string or a name that Enum.Parse rejects leaves
		// the cell with no start item; the failure is only logged.
		result.startItem = ItemKind.None;
		try
		{
			string startItemStr = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("startItem"));
			if (startItemStr != string.Empty)
			{
				result.startItem = (ItemKind)System.Enum.Parse(typeof(ItemKind), startItemStr);
			}
		}
		catch (System.Exception e)
		{
			Debug.LogError("Enum parse error " + e);
		}
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("startColor");
		result.startColor = ColorKind.None;
		try
		{
			string startColorStr = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("startColor"));
			if (startColorStr != string.Empty)
			{
				result.startColor = (ColorKind)System.Enum.Parse(typeof(ColorKind), startColorStr);
			}
		}
		catch (System.Exception e)
		{
			Debug.LogError("Enum parse error " + e);
		}
		PintHelper.PopMemberName();
		
		PintHelper.PushMemberName("lives");
		result.lives = (int)source.GetLong("lives");
		PintHelper.PopMemberName();
		
		return result;
	}

	public string Serialize()
	{
		return SerializeJson().ToString();
	}

	public Boomlagoon.JSON.JsonObject SerializeJson()
	{
		Boomlagoon.JSON.JsonObject storage = new Boomlagoon.JSON.JsonObject();
		
		// Type tag written ahead of the fields.
		storage.Add("_t", "CellConfig");
		PintHelper.PushMemberName("isAvalable");
		// A false flag is not written at all, and lives is likewise skipped when it is zero.
		if (isAvalable != false)
		{
			storage.Add("isAvalable", isAvalable);
		}
		PintHelper.PopMemberName();
		
		PintHelper.PushMemberName("isPassable");
		if (isPassable != false)
		{
			storage.Add("isPassable", isPassable);
		}
		PintHelper.PopMemberName();
		
		PintHelper.PushMemberName("startItem");
		// Enums are always written, as their names passed through EncodeNonAsciiCharacters,
		// matching the DecodeEncodedNonAsciiCharacters call used on read.
		storage.Add("startItem", Utils.EncodeNonAsciiCharacters(startItem.ToString()));
		PintHelper.PopMemberName();
		
		PintHelper.PushMemberName("startColor");
		storage.Add("startColor", Utils.EncodeNonAsciiCharacters(startColor.ToString()));
		PintHelper.PopMemberName();
		
		PintHelper.PushMemberName("lives");
		if (lives != 0)
		{
			storage.Add("lives", lives);
		}
		PintHelper.PopMemberName();

		return storage;
	}
	#endregion
	
	//---------------------------------------------------------------------
	
	public void Clear()
	{
		// startColor is not reset here, so it keeps its previous value.
		startItem = ItemKind.None;
		
		isAvalable = true;
		isPassable = true;
		lives = 1;
	}
	
	public void SetDefault()
	{
		Clear();
	}
}
