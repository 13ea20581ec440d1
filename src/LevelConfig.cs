/*
 * Describes one match-board level and converts it to and from Boomlagoon JSON: grid size and
 * offsets, rows of CellConfig cells, plus base-class data such as targets, generators, tutorial
 * steps, campaign, limits and difficulty. DeserializeJson fills a caller-supplied instance, so
 * members whose values are absent or NaN in the JSON can keep earlier values, and SerializeJson
 * writes a "_t"-tagged object that skips zero numbers and null references. Check pads the grid so
 * GetCell can reach every offset-shifted coordinate and then logs win-condition problems. The text
 * methods build localization keys from the WinCondition name and fill them with merged target
 * counts, score and limits.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LevelConfig : LevelConfigBoard
{
	/// <summary>
	/// numberOfColumns and numberOfRows count playable cells; GetCell and Check place them after
	/// offsetX columns and offsetY rows of the stored grid.
	/// </summary>
	public int numberOfColumns;
	public int numberOfRows;
	public int numberOfColours;
	public int offsetX = 0;							// Start Offset
	public int offsetY = 0;							// Start Offset
	/// <summary>
	/// Stays null unless loaded or set, and SerializeJson omits it while null.
	/// </summary>
	public List<ItemCount> movePreset = null;			// Move Preset = allowed movements
	public List<Row> rows;

	#region Serialization

	/// <summary>
	/// result must be a non-null instance; it is filled in place and returned.
	/// </summary>
	public static LevelConfig Deserialize(string s, LevelConfig result)
	{
		return DeserializeJson(Boomlagoon.JSON.JsonObject.Parse(s), result);
	}

	public static LevelConfig DeserializeJson(Boomlagoon.JSON.JsonObject source, LevelConfig result)
	{
		// A null source returns null and leaves result untouched.
		if (source == null)
		{
			return null;
		}
		
		result.numberOfColumns = (int)source.GetLong("numberOfColumns");
		result.numberOfRows = (int)source.GetLong("numberOfRows");
		result.numberOfColours = (int)source.GetLong("numberOfColours");
		result.offsetX = (int)source.GetLong("offsetX");
		result.offsetY = (int)source.GetLong("offsetY");
		
		// A missing array leaves result's existing list as it is; a present one replaces it with a
		// new list built from each entry's object in order.
		var movePresetArray = source.GetArray("movePreset");
		if (movePresetArray != null)
		{
			result.movePreset = new List<ItemCount>();
			foreach (var movePresetItem in movePresetArray)
			{
				var movePresetItemValue = ItemCount.DeserializeJson(movePresetItem.Obj);
				result.movePreset.Add(movePresetItemValue);
			}
		}
		
		var rowsArray = source.GetArray("rows");
		if (rowsArray != null)
		{
			result.rows = new List<Row>();
			foreach (var rowsItem in rowsArray)
			{
				var rowsItemValue = Row.DeserializeJson(rowsItem.Obj);
				result.rows.Add(rowsItemValue);
			}
		}
		
		// Float fields are assigned only when GetNumber gives a non-NaN value, so otherwise result
		// keeps what it already held.
		var secondStarKoef = (float)source.GetNumber("secondStarKoef");
		if (float.IsNaN(secondStarKoef) == false)
		{
			result.secondStarKoef = secondStarKoef;
		}
		
		var thirdStarKoef = (float)source.GetNumber("thirdStarKoef");
		if (float.IsNaN(thirdStarKoef) == false)
		{
			result.thirdStarKoef = thirdStarKoef;
		}
		
		var fourthStarKoef = (float)source.GetNumber("fourthStarKoef");
		if (float.IsNaN(fourthStarKoef) == false)
		{
			result.fourthStarKoef = fourthStarKoef;
		}
		
		// TargetCandies, ItemGenerator and tutorial follow the same replace-only-if-present rule
		// as movePreset and rows.
		var TargetCandiesArray = source.GetArray("TargetCandies");
		if (TargetCandiesArray != null)
		{
			result.TargetCandies = new List<ItemCount>();
			foreach (var TargetCandiesItem in TargetCandiesArray)
			{
				var TargetCandiesItemValue = ItemCount.DeserializeJson(TargetCandiesItem.Obj);
				result.TargetCandies.Add(TargetCandiesItemValue);
			}
		}
		
		var ItemGeneratorArray = source.GetArray("ItemGenerator");
		if (ItemGeneratorArray != null)
		{
			result.ItemGenerator = new List<ItemGeneratorConfig>();
			foreach (var ItemGeneratorItem in ItemGeneratorArray)
			{
				var ItemGeneratorItemValue = ItemGeneratorConfig.DeserializeJson(ItemGeneratorItem.Obj);
				result.ItemGenerator.Add(ItemGeneratorItemValue);
			}
		}
		
		var TutorialArray = source.GetArray("tutorial");
		if (TutorialArray != null)
		{
			result.tutorial = new List<TutorialStep> ();
			foreach (var TutorialItem in TutorialArray)
			{
				var tutorialItem = TutorialStep.DeserializeJson(TutorialItem.Obj);
				result.tutorial.Add(tutorialItem);
			}
		}
		
		result.tutorialRandomSeed = (int)source.GetLong("tutorialRandomSeed");
		result.IndexTotal = (int)source.GetLong("IndexTotal");

		// Each enum is set to None first; an empty string keeps None, and a name Enum.Parse
		// rejects is logged and also leaves None.
		result.Campaign = global::Campaign.None;
		try
		{
			string campaignStr = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("Campaign"));
			if (campaignStr != string.Empty)
			{
				result.Campaign = (Campaign)System.Enum.Parse(typeof(Campaign), campaignStr);
			}
		}
		catch (System.Exception e)
		{
			UnityEngine.Debug.LogError("Enum parse error " + e);
		}
		
		result.CampaignOriginal = global::Campaign.None;
		try
		{
			string campaignOriginalStr = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("CampaignOriginal"));
			if (campaignOriginalStr != string.Empty)
			{
				result.CampaignOriginal = (Campaign)System.Enum.Parse(typeof(Campaign), campaignOriginalStr);
			}
		}
		catch (System.Exception e)
		{
			UnityEngine.Debug.LogError("Enum parse error " + e);
		}
		
		result.Index = (int)source.GetLong("Index");

		result.IndexOriginal = (int)source.GetLong("IndexOriginal");

		result.TargetScore = (int)source.GetLong("TargetScore");

		// Plain strings are taken as returned, without the non-ASCII decoding used for enum names.
		result.author = source.GetString("author");

		result.authorEmail = source.GetString("authorEmail");

		result.id = source.GetString("id");

		result.description = source.GetString("description");

		result.WinCondition = global::WinCondition.None;
		try
		{
			string WinConditionStr = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("WinCondition"));
			if (WinConditionStr != string.Empty)
			{
				result.WinCondition = (WinCondition)System.Enum.Parse(typeof(WinCondition), WinConditionStr);
			}
		}
		catch (System.Exception e)
		{
			UnityEngine.Debug.LogError("Enum parse error " + e);
		}
		
		result.MoveLimit = (int)source.GetLong("MoveLimit");

		result.TimeLimit = (int)source.GetLong("TimeLimit");

		result.version = (int)source.GetLong("version");

		result.patchVersion = (int)source.GetLong("patchVersion");

		result.IntroScene = source.GetString("IntroScene");

		// requirements is replaced only when the object is present.
		var requirementsObj = source.GetObject("requirements");
		if (requirementsObj != null)
		{
			result.requirements = LevelRequirements.DeserializeJson(requirementsObj);
		}

		result.levelDifficultyCategory = LevelDifficultyCategory.None;
		try
		{
			string levelDifficultyCategoryStr = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("levelDifficultyCategory"));
			if (levelDifficultyCategoryStr != string.Empty)
			{
				result.levelDifficultyCategory = (LevelDifficultyCategory)System.Enum.Parse(typeof(LevelDifficultyCategory), levelDifficultyCategoryStr);
			}
		}
		catch (System.Exception e)
		{
			UnityEngine.Debug.LogError("Enum parse error " + e);
		}
		
		var dynamicDifficultyBonus = (float)source.GetNumber("dynamicDifficultyBonus");
		if (float.IsNaN(dynamicDifficultyBonus) == false)
		{
			result.dynamicDifficultyBonus = dynamicDifficultyBonus;
		}

		var dynamicDifficultyFailInterval = (float)source.GetNumber("dynamicDifficultyFailInterval");
		if (float.IsNaN(dynamicDifficultyFailInterval) == false)
		{
			result.dynamicDifficultyFailInterval = dynamicDifficultyFailInterval;
		}
		
		return result;
	}

	public override string Serialize()
	{
		return SerializeJson().ToString();
	}

	public Boomlagoon.JSON.JsonObject SerializeJson()
	{
		Boomlagoon.JSON.JsonObject storage = new Boomlagoon.JSON.JsonObject();
		
		// Type tag written before any field.
		storage.Add("_t", "LevelConfig");
		// Zero numbers are not written, so a field at zero is absent from the JSON rather than
		// stored as 0.
		if (numberOfColumns != 0)
		{
			storage.Add("numberOfColumns", numberOfColumns);
		}
		
		if (numberOfRows != 0)
		{
			storage.Add("numberOfRows", numberOfRows);
		}
		
		if (numberOfColours != 0)
		{
			storage.Add("numberOfColours", numberOfColours);
		}
		
		if (offsetX != 0)
		{
			storage.Add("offsetX", offsetX);
		}
		
		if (offsetY != 0)
		{
			storage.Add("offsetY", offsetY);
		}
		
		if (movePreset != null)
		{
			Boomlagoon.JSON.JSONArray movePresetArray = new Boomlagoon.JSON.JSONArray();
			// Null entries become JSON null instead of being dropped, so every element keeps its
			// index; for rows this keeps row positions stable for GetCell.
			foreach (var movePresetItem in movePreset)
			{
				if (movePresetItem != null)
				{
					movePresetArray.Add(movePresetItem.SerializeJson());
				}
				else
				{
					movePresetArray.Add(new Boomlagoon.JSON.JSONValue((Boomlagoon.JSON.JsonObject)null));
				}
			}
			
			storage.Add("movePreset", movePresetArray);
		}

		if (rows != null)
		{
			Boomlagoon.JSON.JSONArray rowsArray = new Boomlagoon.JSON.JSONArray();
			foreach (var rowsItem in rows)
			{
				if (rowsItem != null)
				{
					rowsArray.Add(rowsItem.SerializeJson());
				}
				else
				{
					rowsArray.Add(new Boomlagoon.JSON.JSONValue((Boomlagoon.JSON.JsonObject)null));
				}
			}
			
			storage.Add("rows", rowsArray);
		}
		if (secondStarKoef != 0)
		{
			storage.Add("secondStarKoef", secondStarKoef);
		}
		
		if (thirdStarKoef != 0)
		{
			storage.Add("thirdStarKoef", thirdStarKoef);
		}
		
		if (fourthStarKoef != 0)
		{
			storage.Add("fourthStarKoef", fourthStarKoef);
		}
		
		if (TargetCandies != null)
		{
			Boomlagoon.JSON.JSONArray TargetCandiesArray = new Boomlagoon.JSON.JSONArray();
			foreach (var TargetCandiesItem in TargetCandies)
			{
				if (TargetCandiesItem != null)
				{
					TargetCandiesArray.Add(TargetCandiesItem.SerializeJson());
				}
				else
				{
					TargetCandiesArray.Add(new Boomlagoon.JSON.JSONValue((Boomlagoon.JSON.JsonObject)null));
				}
			}
			
			storage.Add("TargetCandies", TargetCandiesArray);
		}

		if (ItemGenerator != null)
		{
			Boomlagoon.JSON.JSONArray ItemGeneratorArray = new Boomlagoon.JSON.JSONArray();
			foreach (var ItemGeneratorItem in ItemGenerator)
			{
				if (ItemGeneratorItem != null)
				{
					ItemGeneratorArray.Add(ItemGeneratorItem.SerializeJson());
				}
				else
				{
					ItemGeneratorArray.Add(new Boomlagoon.JSON.JSONValue((Boomlagoon.JSON.JsonObject)null));
				}
			}
			
			storage.Add("ItemGenerator", ItemGeneratorArray);
		}

		if (this.tutorial != null)
		{
			Boomlagoon.JSON.JSONArray TutorialArray = new Boomlagoon.JSON.JSONArray();
			foreach (var TutorialItem in this.tutorial)
			{
				if (TutorialItem != null)
				{
					TutorialArray.Add(TutorialItem.SerializeJson());
				}
				else
				{
					TutorialArray.Add(new Boomlagoon.JSON.JSONValue((Boomlagoon.JSON.JsonObject)null));
				}
			}
			
			storage.Add("tutorial", TutorialArray);
		}
		
		if (tutorialRandomSeed != 0)
		{
			storage.Add("tutorialRandomSeed", tutorialRandomSeed);
		}
		
		if (IndexTotal != 0)
		{
			storage.Add("IndexTotal", IndexTotal);
		}
		
		// Enum names are always written, even None, passed through EncodeNonAsciiCharacters to
		// match the decode on read.
		storage.Add("Campaign", Utils.EncodeNonAsciiCharacters(Campaign.ToString()));
		storage.Add("CampaignOriginal", Utils.EncodeNonAsciiCharacters(CampaignOriginal.ToString()));
		
		if (Index != 0)
		{
			storage.Add("Index", Index);
		}
		
		if (IndexOriginal != 0)
		{
			storage.Add("IndexOriginal", IndexOriginal);
		}
		
		if (TargetScore != 0)
		{
			storage.Add("TargetScore", TargetScore);
		}
		
		// Strings are skipped only when null; an empty string is still written.
		if (author != null)
		{
			storage.Add("author", author);
		}
		
		if (authorEmail != null)
		{
			storage.Add("authorEmail", authorEmail);
		}
		
		if (id != null)
		{
			storage.Add("id", id);
		}
		
		if (description != null)
		{
			storage.Add("description", description);
		}
		
		storage.Add("WinCondition", Utils.EncodeNonAsciiCharacters(WinCondition.ToString()));
		
		if (MoveLimit != 0)
		{
			storage.Add("MoveLimit", MoveLimit);
		}
		
		if (TimeLimit != 0)
		{
			storage.Add("TimeLimit", TimeLimit);
		}
		
		if (version != 0)
		{
			storage.Add("version", version);
		}
		
		if (patchVersion != 0)
		{
			storage.Add("patchVersion", patchVersion);
		}
		if (IntroScene != null)
		{
			storage.Add("IntroScene", IntroScene);
		}

		if (requirements != null)
		{
			storage.Add("requirements", requirements.SerializeJson());
		}

		storage.Add("levelDifficultyCategory", Utils.EncodeNonAsciiCharacters(levelDifficultyCategory.ToString()));
		
		if (dynamicDifficultyBonus != 0)
		{
			storage.Add("dynamicDifficultyBonus", dynamicDifficultyBonus);
		}
		
		if (dynamicDifficultyFailInterval != 0)
		{
			storage.Add("dynamicDifficultyFailInterval", dynamicDifficultyFailInterval);
		}
		
		return storage;
	}

	/// <summary>
	/// Returns an empty string whatever the level holds.
	/// </summary>
	public override string GetStructureHash()
	{
		return string.Empty;
	}
	#endregion
	
	//--------------------------------------------------
	
	public void Check()
	{
		// An absent rows list is created so the padding below can run.
		if (rows == null)
		{
			rows = new List<Row>();
		}
		
		// Pads the grid to numberOfRows + offsetY rows. Example: numberOfRows 9, offsetY 1 and 7
		// stored rows give 3 new rows, each with an empty cell list that the column pass then
		// fills. Longer lists are left as they are.
		if (rows.Count < numberOfRows + offsetY)
		{
			Debug.LogWarning(id + ": rows.Count < numberOfRows - Adding missing rows");
			
			int rowsToAdd = numberOfRows + offsetY - rows.Count;
			for(int i = 0; i < rowsToAdd; i++)
			{
				rows.Add(new Row() { cells = new List<CellConfig>() });
			}
		}
		
		foreach (var row in rows)
		{
			// Each existing row's cells list must be non-null. A row shorter than numberOfColumns
			// + offsetX gets GetDefaultCell cells appended until it reaches that length.
			if (row.cells.Count < numberOfColumns + offsetX)
			{
				Debug.LogWarning(id + ": rows[].cells.Count < numberOfColumns - Adding missing columns");
				
				int cellsToAdd = numberOfColumns + offsetX - row.cells.Count;
				for(int i = 0; i < cellsToAdd; i++)
				{
					row.cells.Add(GetDefaultCell());
				}
			}
		}

		// Runs after padding because the Somewhere cases read cells through GetCell.
		CheckWinCondition();
	}
	
	/// <summary>
	/// Logs at most one error, built from problem, and changes no level state. The target-item
	/// cases need TargetCandies to be non-null and consult GetAllowedItemKindsForTarget for each
	/// entry.
	/// </summary>
	private void CheckWinCondition()
	{
		string problem = null;
		
		switch(WinCondition)
		{
			case WinCondition.Scores:
				if (TargetScore <= 0)
				{
					problem = "Score should be positive: " + TargetScore;
				}
				break;
			case WinCondition.BuildTargetItems:
				if (TargetCandies.Count == 0)
				{
					problem = "No target items specified";
				}
				else
				{
					// A break inside this loop leaves only the foreach; the switch case then ends
					// on its own break.
					foreach(var itemCount in TargetCandies)
					{
						if (!The.editorGui.GetAllowedItemKindsForTarget().Contains(itemCount.ItemKind))
						{
							problem = "Target item kind is not allowed: " + itemCount.ItemKind;
							break;
						}
						else if (itemCount.Empty())
						{
							problem = "Item count should be positive: " + itemCount.Count;
							break;
						}
					}
				}
				break;
			case WinCondition.DestroyTargetItems:
				if (TargetCandies.Count == 0)
				{
					problem = "No target items specified";
					break;
				}
				else
				{
					foreach(var itemCount in TargetCandies)
					{
						if (!The.editorGui.GetAllowedItemKindsForTarget().Contains(itemCount.ItemKind))
						{
							problem = "Target item kind is not allowed: " + itemCount.ItemKind;
							break;
						}
						else if (itemCount.Empty())
						{
							problem = "Item count should be positive: " + itemCount.Count;
							break;
						}
					}
				}
				break;
			// Build-somewhere targets must each have Count 1, a position inside the playable grid,
			// and a start cell that does not already hold that item kind.
			case WinCondition.BuildTargetItemsSomewhere:
				if (TargetCandies.Count == 0)
				{
					problem = "No target items specified";
				}
				else
				{
					foreach(var itemCount in TargetCandies)
					{
						if (!The.editorGui.GetAllowedItemKindsForTarget().Contains(itemCount.ItemKind))
						{
							problem = "Target item kind is not allowed: " + itemCount.ItemKind;
							break;
						}
						else if (itemCount.Empty())
						{
							problem = "Item count should be positive: " + itemCount.Count;
							break;
						}
						else if (itemCount.Count != 1)
						{
							problem = "Item count should be 1";
							break;
						}
						else if (itemCount.x < 0 || itemCount.x >= numberOfColumns || itemCount.y < 0 || itemCount.y >= numberOfRows)
						{
							problem = "Bad target item position: " + itemCount.x + ":" + itemCount.y + ". Should be between (0 - " + (numberOfColumns - 1) + " : 0 - " + (numberOfRows - 1) + ")";
							break;
						}
						else if (GetCell(itemCount.x, itemCount.y).startItem == itemCount.ItemKind)
						{
							problem = "Target item found at " + itemCount.x + ":" + itemCount.y + " - " + itemCount.ItemKind; 
						}
					}
				}
				break;
			// Destroy-somewhere is the mirror case: the start cell must already hold the target
			// kind. It has no Empty check, but Count 1 is still required.
			case WinCondition.DestroyTargetItemsSomewhere:
				if (TargetCandies.Count == 0)
				{
					problem = "No target items specified";
				}
				else
				{
					foreach(var itemCount in TargetCandies)
					{
						if (!The.editorGui.GetAllowedItemKindsForTarget().Contains(itemCount.ItemKind))
						{
							problem = "Target item kind is not allowed: " + itemCount.ItemKind;
							break;
						}
						else if (itemCount.Count != 1)
						{
							problem = "Item count should be 1";
							break;
						}
						else if (itemCount.x < 0 || itemCount.x >= numberOfColumns || itemCount.y < 0 || itemCount.y >= numberOfRows)
						{
							problem = "Bad target item position: " + itemCount.x + ":" + itemCount.y + ". Should be between (0 - " + (numberOfColumns - 1) + " : 0 - " + (numberOfRows - 1) + ")";
							break;
						}
						else if (GetCell(itemCount.x, itemCount.y).startItem != itemCount.ItemKind)
						{
							problem = "Corresponding initial item not found at " + itemCount.x + ":" + itemCount.y + " - " + itemCount.ItemKind; 
						}
					}
				}
				break;
			// The inner break only leaves the current row; the flag stays true for the rest of the
			// scan.
			case WinCondition.DestroyAllJelly:
				bool foundJelly = false;
				foreach (var row in rows)
				{
					foreach (var cell in row.cells)
					{
						if (cell.startItem.IsJelly())
						{
							foundJelly = true;
							break;
						}
					}
				}
				
				if (!foundJelly)
				{
					problem = "No jelly found on field";
				}
				break;
			case WinCondition.DestroyAllChocolate:
				bool foundChocolate = false;
				foreach (var row in rows)
				{
					foreach (var cell in row.cells)
					{
						if (cell.startItem == ItemKind.Chocolate)
						{
							foundChocolate = true;
							break;
						}
					}
				}

				if (!foundChocolate)
				{
					problem = "No chocolate found on field";
				}
				break;
			case WinCondition.DestroyAllOoze:
				bool foundOoze = false;
				foreach (var row in rows)
				{
					foreach (var cell in row.cells)
					{
						if (cell.startItem == ItemKind.ChocolateOoze)
						{
							foundOoze = true;
							break;
						}
					}
				}

				if (!foundOoze)
				{
					problem = "No ooze found on field";
				}
				break;
			// None and any value not listed above land here.
			default:
				problem = "Unknown win condition";
				break;
		}
		
		if (problem != null)
		{
			Debug.LogError("Invalid win condition (" + WinCondition + "): " + problem);
		}
	}
	
	/// <summary>
	/// Maps playable coordinates to the stored grid. Example: offsetX 1, offsetY 2, column 3, row 0
	/// reads rows[2].cells[4]. Out-of-range values throw from the List indexer.
	/// </summary>
	public CellConfig GetCell(int column, int row)
	{
		return rows[row + offsetY].cells[column + offsetX];
	}
	
	public override string GetFullTargetText()
	{
		// The key suffix names each active limit; with both set and WinCondition Scores the key
		// becomes WinConditionScoresTimeLimitMoveLimit.
		string timeOrMove = string.Empty;
		if (TimeLimit > 0)
			timeOrMove += "TimeLimit";
		if (MoveLimit > 0)
			timeOrMove += "MoveLimit";
		
		string winConditionStr = "WinCondition" + WinCondition + timeOrMove;
		
		string TimeTextParam = string.Empty;
		if (TimeLimit > 0)
		{
			// The raw limit is passed with The.level to GetLimitUsingDynamicDifficulty, and the
			// adjusted value is what the text shows.
			int timeLimit = GlobalLogic.GetLimitUsingDynamicDifficulty(The.level, TimeLimit);
			TimeTextParam = LanguageUtils.ToFullStringTime(timeLimit);
		}
		
		string MoveTextParam = string.Empty;
		if (MoveLimit > 0)
		{
			int moveLimit = GlobalLogic.GetLimitUsingDynamicDifficulty(The.level, MoveLimit);
			MoveTextParam = LanguageUtils.GetUnits(moveLimit, moveLimit.ToString(), "Moves");
		}
		
		// Placeholders: 0 merged targets, 1 TargetScore, 2 time text, 3 move text; an unused
		// parameter is empty, and Trim drops leftover outer whitespace.
		return string.Format(Localization.Get(winConditionStr), GetTargetCandiesText(), TargetScore, TimeTextParam, MoveTextParam).Trim();
	}

	public override string GetShortTargetText()
	{
		// The short key variant takes only the targets and score arguments.
		string winConditionStr = "WinCondition" + WinCondition + "Short";
		
		return string.Format(Localization.Get(winConditionStr), GetTargetCandiesText(), TargetScore).Trim();
	}
	
	private string GetTargetCandiesText()
	{
		switch(WinCondition)
		{
			case WinCondition.BuildTargetItems:
			case WinCondition.DestroyTargetItems:
			case WinCondition.BuildTargetItemsSomewhere:
			case WinCondition.DestroyTargetItemsSomewhere:
				// Entries with the same ItemKind are merged and their counts summed: two entries
				// of one kind with counts 2 and 3 become one with count 5. Positions are not
				// copied into the merged items.
				var mergedTargets = TargetCandies.GroupBy(targetCandy => targetCandy.ItemKind).Select(
					merged => new ItemCount
					{
						ItemKind = merged.First().ItemKind,
						Count = merged.Sum(targetCandy => targetCandy.Count)
					});
				return string.Join(", ", mergedTargets.Select(itemCount => itemCount.GetItemCountDescription()).ToArray());
			// Other win conditions have no item list and yield an empty string.
			default:
				return string.Empty;
		}
	}
	
	public override string GetLostTargetText(LostCondition lostCondition)
	{
		// Builds the failure text from the "Failed" key, then prefixes a localized reason line for
		// the four listed lost conditions; any other value leaves it without a prefix.
		string winConditionStr = "WinCondition" + WinCondition + "Failed";
		
		string winConditionText = string.Format(Localization.Get(winConditionStr), GetTargetCandiesText(), TargetScore);
		
		switch(lostCondition)
		{
			case LostCondition.TimeOut:
				winConditionText = Localization.Get("TimeOut") + "\n" + winConditionText;
				break;
			case LostCondition.MovesOut:
				winConditionText = Localization.Get("MovesOut") + "\n" + winConditionText;
				break;
			case LostCondition.ManualLost:
				winConditionText = Localization.Get("ManualLost") + "\n" + winConditionText;
				break;
			case LostCondition.FullField:
				winConditionText = Localization.Get("FullField") + "\n" + winConditionText;
				break;
		}
		
		return winConditionText.Trim();
	}
	
	//---------------------------------------------------------------------
	
	public LevelConfig Clone()
	{
		// Copies only the listed scalar fields and strings; rows, offsets, lists, requirements,
		// campaign and limits are not copied, so Check below builds a fresh grid of GetDefaultCell
		// cells at zero offset.
		var result = new LevelConfig()
		{
			id = this.id,
			description = this.description,
			author = this.author,
			authorEmail = this.authorEmail,
			TargetScore = this.TargetScore,
			TargetScore2 = this.TargetScore2,
			TargetScore3 = this.TargetScore3,
			secondStarKoef = this.secondStarKoef,
			thirdStarKoef = this.thirdStarKoef,
			WinCondition = this.WinCondition,
			tutorialRandomSeed = this.tutorialRandomSeed,
			numberOfColours = this.numberOfColours,
			numberOfColumns = this.numberOfColumns,
			numberOfRows = this.numberOfRows
		};

		// Check also runs the win-condition validation on the copy.
		result.Check();
		
		return result;
	}
}
