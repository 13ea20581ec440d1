using UnityEngine;

/// <summary>
/// Where the game's parts find each other. The objects of a scene register themselves in their
/// Awake; the setups, config and scenes logic are made here.
/// </summary>
public static class The
{
    public static GameLogic gameLogic;
    public static LevelUI ui;
    public static LevelConfigAbstract levelAbstract;
    public static LevelConfigAbstract nextLevel;
    public static GameKind gameKind;
    public static ProgressAbstract progress;

    public static Setup setup = new SetupTriple();
    public static RubySetupAbstract rubySetup = new RubySetup();
    public static CampaignSetupAbstract campaignSetup = new CampaignSetup();
    public static SpellSetupAbstract spellSetup = new SpellSetup();
    public static BonusSetupAbstract bonusSetup = new BonusSetup();
    public static TheConfig config = new TheConfig();
    public static TheScenesLogic scenesLogic = new TheScenesLogic();

    private static EditorGui editor;

    public static LevelConfig level
    {
        get { return levelAbstract as LevelConfig; }
    }

    /// <summary>
    /// The loaded editor, or, while a level plays without one, the game's editor on a hidden object.
    /// </summary>
    public static EditorGui editorGui
    {
        get
        {
            if (editor == null)
            {
                var go = new GameObject("EditorGui");
                go.SetActive(false);
                editor = go.AddComponent<EditorGuiTriple>();
            }
            return editor;
        }
        set { editor = value; }
    }
}
