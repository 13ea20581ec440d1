using UnityEngine;
using Xunit;

public class LevelDataTests
{
    static string Cell(string kind)
    {
        return "{\"_t\":\"CellConfig\",\"isAvalable\":true,\"isPassable\":true,\"startItem\":\"" + kind + "\",\"startColor\":\"None\",\"lives\":1}";
    }

    static readonly string Json = "{\"_t\":\"LevelConfig\",\"numberOfColumns\":3,\"numberOfRows\":2,"
        + "\"movePreset\":[{\"_t\":\"ItemCount\",\"ItemKind\":\"Grass\",\"Count\":2}],"
        + "\"rows\":[{\"_t\":\"Row\",\"cells\":[" + Cell("Grass") + "," + Cell("None") + "," + Cell("Rock") + "]},"
        + "{\"_t\":\"Row\",\"cells\":[" + Cell("None") + "," + Cell("None") + "," + Cell("None") + "]}],"
        + "\"secondStarKoef\":1.5,\"thirdStarKoef\":2,\"TargetCandies\":[],\"ItemGenerator\":[],"
        + "\"tutorial\":[{\"_t\":\"TutorialStep\",\"rows\":[{\"_t\":\"TutorialRow\",\"cells\":[{\"_t\":\"TutorialCell\",\"isVisible\":true,\"canMove\":true}]}],\"tutorialKind\":\"Combo3\"}],"
        + "\"Campaign\":\"None\",\"CampaignOriginal\":\"None\",\"Index\":1,\"TargetScore\":500,\"author\":\"me\",\"authorEmail\":\"me@example.com\",\"id\":\"level\",\"description\":\"a test\","
        + "\"WinCondition\":\"Scores\",\"MoveLimit\":20,\"IntroScene\":\"\",\"levelDifficultyCategory\":\"None\"}";

    [Fact]
    public void ALevelReadThroughTheSetupIsWrittenBackAsItWasRead()
    {
        LevelConfigAbstract result;
        var level = The.setup.DeserializeLevelConfig(Json, new GameObject("Level"), out result);

        Assert.Same(level, result);
        Assert.Equal(Json, level.Serialize());
    }
}
