/*
 * Builds the game and editor scenes from plain GameObjects, runs fixed frames through Engine.Step,
 * and renders what the scene shows as text. Root objects are created inactive and switched on only
 * once the whole scene is wired, in the order they were listed. The static prefabs transform
 * parents every template object, so BuildPrefabs must run before BuildUI and the Item, Plain and
 * CellBase helpers. Step, Wait and Click feed FrameInput one 0.02-second frame at a time. Describe
 * and DescribeEditor print the board as rows of item tokens, and Describe adds HUD, booster and
 * popup lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The engine's part: builds the game and editor scenes in code, as the Unity scenes and prefabs
/// would hold them, runs frames, turns commands into input and prints what the scene shows.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Seconds per stepped frame, so Wait(1) runs 50 steps.
    /// </summary>
    public const float Frame = 0.02f;
    /// <summary>
    /// Inactive root that parents every template; each BuildPrefabs call replaces it.
    /// </summary>
    static Transform prefabs;

    /// <summary>Destroys the current scene.</summary>
    public static void Clear()
    {
        // A zero-length step lets the scene load take effect without advancing time by a frame.
        SceneManager.LoadScene("Game");
        Engine.Step(0);
    }

    /// <summary>Reads a level as the game does; null (after a logged error) when it cannot.</summary>
    public static LevelConfig LoadLevel(string json)
    {
        LevelConfigAbstract result;
        // The deserializer is given a fresh GameObject named Level. The `as` cast yields null for
        // a result that is not a LevelConfig.
        The.setup.DeserializeLevelConfig(json, new GameObject("Level"), out result);
        return result as LevelConfig;
    }

    /// <summary>
    /// Objects without a parent start inactive, so nothing in a tree wakes until its root is
    /// activated. A child keeps its own state and follows its root. The position set is local.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        if (parent == null)
            go.SetActive(false);
        else
            go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component
    {
        return Make(name, parent, x, y).AddComponent<T>();
    }

    /// <summary>
    /// An item template whose AnimationHelper links the item component and the Animator on the same
    /// object. It is parented under prefabs, so it stays inactive.
    /// </summary>
    static GameObject Item<T>(string name) where T : Item
    {
        var go = Make(name, prefabs);
        var animation = go.AddComponent<AnimationHelper>();
        animation.item = go.AddComponent<T>();
        animation.animator = go.AddComponent<Animator>();
        go.AddComponent<Collider2D>();
        go.AddComponent<SpriteRenderer>();
        return go;
    }

    static GameObject Plain(string name)
    {
        var go = Make(name, prefabs);
        go.AddComponent<SpriteRenderer>();
        return go;
    }

    /// <summary>
    /// The decoration child gets a tween that moves it up by 0.1.
    /// </summary>
    static GameObject CellBase(string name, List<Sprite> sprites)
    {
        var go = Make(name, prefabs);
        var randomizer = go.AddComponent<CellBaseRandomizer>();
        randomizer.clouds = sprites;
        randomizer.decoration = Make("Decoration", go.transform);
        randomizer.decoration.AddComponent<SpriteRenderer>();
        var tween = randomizer.decoration.AddComponent<TweenPosition>();
        tween.to = new Vector3(0, 0.1f, 0);
        return go;
    }

    /// <summary>
    /// Every template below is parented under the new prefabs root, so that root must be created
    /// first.
    /// </summary>
    static GamePrefabs BuildPrefabs()
    {
        prefabs = Make("Prefabs").transform;
        var sprites = new List<Sprite> { new Sprite { name = "Cloud1" }, new Sprite { name = "Cloud2" }, new Sprite { name = "Cloud3" } };
        var p = Add<GamePrefabs>("GamePrefabs");
        p.emptyPrefab = Item<EmptyItem>("Empty");
        p.grassPrefab = Item<NormalItem>("Grass");
        p.bushPrefab = Item<NormalItem>("Bush");
        p.treePrefab = Item<NormalItem>("Tree");
        p.hutPrefab = Item<NormalItem>("Hut");
        p.housePrefab = Item<NormalItem>("House");
        p.mansionPrefab = Item<NormalItem>("Mansion");
        p.castlePrefab = Item<NormalItem>("Castle");
        p.superBushPrefab = Item<NormalItem>("SuperBush");
        p.superTreePrefab = Item<NormalItem>("SuperTree");
        p.superHutPrefab = Item<NormalItem>("SuperHut");
        p.superHousePrefab = Item<NormalItem>("SuperHouse");
        p.superMansionPrefab = Item<NormalItem>("SuperMansion");
        p.superCastlePrefab = Item<NormalItem>("SuperCastle");
        p.bearPrefab = Item<Bear>("Bear");
        p.bearDiagonalPrefab = Item<DiagonalBear>("DiagonalBear");
        // KnightBear and JumpingBear carry the plain Bear component, while DiagonalBear has its
        // own type.
        p.bearKnightPrefab = Item<Bear>("KnightBear");
        p.bearJumpingPrefab = Item<Bear>("JumpingBear");
        p.crystalPrefab = Item<Crystal>("Crystal");
        p.platePrefab = Item<Plate>("Plate");
        p.rockPrefab = Item<NormalItem>("Rock");
        p.removalPrefab = Item<NormalItem>("Removal");
        p.chocolatePrefab = Item<Chocolate>("Chocolate");
        p.chocolateOozePrefab = Item<ChocolateOoze>("ChocolateOoze");
        // The ooze template gets a child text label for its lives.
        p.chocolateOozePrefab.GetComponent<ChocolateOoze>().livesLabel = Add<TextLabel>("Lives", p.chocolateOozePrefab.transform);
        p.jellyPrefab = Item<Jelly>("Jelly");
        p.jelly2Prefab = Item<Jelly>("Jelly2");
        p.cellPrefabs = new[] { CellBase("CellBaseA", sprites), CellBase("CellBaseB", sprites) };
        p.selection = Make("Selection", prefabs);
        p.selection.AddComponent<PreplantHighlight>();
        p.targetCell = Plain("TargetCell");
        p.tutorialFade = Plain("TutorialFade");
        p.tutorialHighlight = Plain("TutorialHighlight");
        p.availablePrefab = Plain("Available");
        p.CellBase = Plain("CellBase");
        p.grassGhost = Plain("GrassGhost");
        p.bushGhost = Plain("BushGhost");
        p.treeGhost = Plain("TreeGhost");
        p.hutGhost = Plain("HutGhost");
        p.houseGhost = Plain("HouseGhost");
        p.mansionGhost = Plain("MansionGhost");
        p.castleGhost = Plain("CastleGhost");
        p.crystalGhost = Plain("CrystalGhost");
        p.chocolateGhost = Plain("ChocolateGhost");
        return p;
    }

    static GameSounds BuildSounds()
    {
        var sounds = Add<GameSounds>("GameSounds");
        // Reflection gives every public AudioClip field a clip named after the field, so no sound
        // reference stays null.
        foreach (var f in typeof(GameSounds).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            f.SetValue(sounds, new AudioClip { name = f.Name });
        return sounds;
    }

    static UILabel Label(string name, Transform parent, float x = 0, float y = 0)
    {
        return Add<UILabel>(name, parent, x, y);
    }

    static T Goal<T>(string name, Transform parent) where T : TargetItem
    {
        // Every goal panel sits at (0, 6) with its count label on its own object.
        var goal = Add<T>(name, parent, 0, 6);
        goal.count = goal.gameObject.AddComponent<UILabel>();
        return goal;
    }

    static LevelUI BuildUI(int rows)
    {
        var ui = Add<LevelUI>("UI");
        var t = ui.transform;
        ui.scorePanel = Add<ScorePanel>("Score", t, -6, 6);
        ui.scorePanel.label = ui.scorePanel.gameObject.AddComponent<UILabel>();
        ui.levelLabel = Label("LevelNumber", t, -6, 5);
        ui.TimePanel = Add<TimePanel>("TimePanel", t, 6, 6);
        // Chained assignment: one UISprite serves as both ui.timer and the panel's fill.
        ui.timer = ui.TimePanel.fill = ui.TimePanel.gameObject.AddComponent<UISprite>();
        ui.timerLabel = Label("Time", ui.TimePanel.transform);
        ui.MovesPanel = Add<MovesPanel>("MovesPanel", t, 6, 5);
        ui.MovesPanel.gameObject.AddComponent<UIButton>();
        ui.moves = ui.MovesPanel.fill = ui.MovesPanel.gameObject.AddComponent<UISprite>();
        ui.movesLabel = Label("Moves", ui.MovesPanel.transform);
        // Placed below the board: 9 rows put the legend at y = -5.5.
        ui.legend = Add<Legend>("Legend", t, 0, -rows / 2f - 1);
        ui.legend.label = ui.legend.gameObject.AddComponent<UILabel>();
        ui.legendTutorialHole = Make("LegendTutorialHole", t);
        ui.scoresPanel = Goal<ScoresPanel>("ScoresGoal", t);
        // The score and count of the score goal are the same label.
        ui.scoresPanel.score = ui.scoresPanel.count;
        ui.destroyAllJellyPanel = Goal<DestroyAllJellyPanel>("JellyGoal", t);
        ui.destroyAllChocolatePanel = Goal<DestroyAllChocolatePanel>("ChocolateGoal", t);
        ui.destroyAllOozePanel = Goal<DestroyAllOozePanel>("OozeGoal", t);
        ui.targetItemsPanel = Add<TargetItemsPanel>("TargetsGoal", t, 0, 6);
        // The template lives under the inactive prefabs root, not under the UI.
        ui.targetItemPrefab = Make("TargetItem", prefabs).AddComponent<TargetItem>();
        ui.targetItemPrefab.count = ui.targetItemPrefab.gameObject.AddComponent<UILabel>();
        ui.targetItemPrefab.icon = Add<UISprite>("Icon", ui.targetItemPrefab.transform);
        ui.winEffect = Make("WinEffect", t);
        // Made explicitly inactive so it stays hidden when the UI root is activated.
        ui.winEffect.SetActive(false);
        ui.tutorialLabels = Enumerable.Range(0, 3).Select(i => Label("TutorialHint" + i, t).gameObject).ToList();
        ui.taskBar = Add<UIButton>("TaskBar", t, 0, -7);
        return ui;
    }

    static BoosterButton Booster(SpellKind spell, int index, int rows)
    {
        // As a root the button starts inactive. x = index * 2 - 4 spreads the five boosters from
        // -4 to 4, and y = -rows / 2 - 2.5 gives -7 for 9 rows.
        var button = Add<BoosterButton>("Booster" + spell, null, index * 2 - 4, -rows / 2f - 2.5f);
        var t = button.transform;
        button.spell = spell;
        button.gameObject.AddComponent<UIButtonScale>();
        button.gameObject.AddComponent<UIButton>();
        button.icon = button.gameObject.AddComponent<UISprite>();
        button.countPanel = Add<UISprite>("CountPanel", t);
        button.countLabel = Label("Count", button.countPanel.transform);
        button.pricePanel = Make("PricePanel", t);
        button.priceLabel = Label("Price", button.pricePanel.transform);
        button.plusPanel = Make("PlusPanel", t);
        button.timeoutPanel = Add<UIWidget>("TimeoutPanel", t);
        return button;
    }

    /// <summary>
    /// Builds the game scene for a level of the kind and activates it: GameLogic wakes first, so
    /// the level is known when the UI wakes. The dev level (GameKind.None) plays as DevLevel.
    /// </summary>
    public static GameLogic BuildGame(LevelConfigAbstract level, GameKind kind)
    {
        The.gameKind = kind;
        // The dev level does not replace The.nextLevel. Every other kind stores the level there.
        if (kind != GameKind.None)
            The.nextLevel = level;
        // The cast throws if the level is not a LevelConfig.
        var board = (LevelConfig)level;
        var roots = new List<GameObject>();
        var camera = Add<Camera>("Main Camera", null, 0, 0);
        camera.transform.localPosition = new Vector3(0, 0, -10);
        roots.Add(camera.gameObject);
        roots.Add(BuildPrefabs().gameObject);
        roots.Add(BuildSounds().gameObject);
        var config = Add<ConfigPanel>("ConfigPanel", null, -6, -7);
        config.optionsButton = Make("Options", config.transform);
        config.optionsButton.AddComponent<UIButton>();
        roots.Add(config.gameObject);
        var game = Add<GameLogic>("GameLogic");
        game.DevLevel = level;
        game.board = Make("Board", game.transform).transform;
        // The next item sits to the right of the board: 9 columns put it at x = 6.
        game.nextItem = Add<NextItem>("NextItem", game.board, board.numberOfColumns / 2f + 1.5f, 0);
        roots.Add(game.gameObject);
        roots.Add(BuildUI(board.numberOfRows).gameObject);
        // Five spells with indexes 0 to 4 match the x spread set in Booster.
        var spells = new[] { SpellKind.AddMoves, SpellKind.AddTime, SpellKind.Crystal, SpellKind.Removal, SpellKind.Chocolate };
        roots.AddRange(spells.Select((spell, i) => Booster(spell, i, board.numberOfRows).gameObject));
        var clouds = Add<CloudSpawner>("CloudSpawner");
        clouds.clouds = new List<Sprite> { new Sprite { name = "Cloud1" }, new Sprite { name = "Cloud2" } };
        clouds.cloudObj = Plain("Cloud");
        // The cloud template's tween starts disabled.
        clouds.cloudObj.AddComponent<TweenPosition>().enabled = false;
        roots.Add(clouds.gameObject);
        // Roots wake in list order, so GameLogic, which comes before the UI, is set up when the UI
        // wakes.
        foreach (var root in roots)
            root.SetActive(true);
        // The screen has its size: the board is scaled to the camera.
        The.ui.ResizeScreen();
        return game;
    }

    /// <summary>The editor scene: the game's prefabs and the editor on the level.</summary>
    public static EditorGui BuildEditor(LevelConfigAbstract level, string file)
    {
        // The prefab library is built and active before the editor exists, because the editor
        // reads GamePrefabs.instance on its first OnGUI.
        BuildPrefabs().gameObject.SetActive(true);
        var editor = Add<EditorGuiTriple>("EditorGui");
        // The file is set before activation so that every save writes to it.
        editor.levelFile = file;
        editor.gameObject.SetActive(true);
        editor.OnLevelChanged(level);
        return editor;
    }

    public static void Step(FrameInput input = null)
    {
        Engine.Step(Frame, input);
    }

    public static void Wait(float seconds)
    {
        // The 1e-4 margin absorbs float drift in t. Wait(0.05) steps at t = 0, 0.02 and 0.04,
        // which is 3 frames. Zero or a negative time steps nothing.
        for (float t = 0; t < seconds - 1e-4f; t += Frame)
            Step();
    }

    /// <summary>A press of the mouse on the board cell, as the player would make it.</summary>
    public static void Click(int column, int row)
    {
        // The cell's board-local position goes to world space and then to screen space. This needs
        // a game scene with a main camera.
        var world = The.gameLogic.board.TransformPoint(Cell.GetTargetPosition(column, row));
        Step(new FrameInput { mouseDown = Camera.main.WorldToScreenPoint(world) });
    }

    /// <summary>
    /// Every token is two characters. A kind missing from this table makes Token throw.
    /// </summary>
    static readonly Dictionary<ItemKind, string> tokens = new Dictionary<ItemKind, string>
    {
        { ItemKind.None, " ." }, { ItemKind.Grass, "Gr" }, { ItemKind.Bush, "Bu" }, { ItemKind.Tree, "Tr" },
        { ItemKind.Hut, "Hu" }, { ItemKind.House, "Ho" }, { ItemKind.Mansion, "Ma" }, { ItemKind.Castle, "Ca" },
        { ItemKind.Bear, "Be" }, { ItemKind.DiagonalBear, "Bd" }, { ItemKind.KnightBear, "Bk" }, { ItemKind.JumpingBear, "Bj" },
        { ItemKind.Crystal, "Cr" }, { ItemKind.Plate, "Pl" }, { ItemKind.Rock, "Ro" }, { ItemKind.Removal, "Re" },
        { ItemKind.Chocolate, "Ch" }, { ItemKind.ChocolateOoze, "Oz" }, { ItemKind.Jelly, "Je" }, { ItemKind.Jelly2, "J2" },
    };

    public static string Token(ItemKind kind)
    {
        return tokens[kind];
    }

    /// <summary>The cell's token: its kind, then * super, ! highlighted, an ooze's lives or a plate's kind.</summary>
    static string Token(Item item)
    {
        var plate = item as Plate;
        var ooze = item as ChocolateOoze;
        if (ooze != null)
            return Token(item.kind) + ooze.lives;
        if (plate != null && plate.Occupied())
            return Token(item.kind) + ":" + Token(plate.storedKind);
        // Ooze is checked before plate, and super before highlighted. Super grass is "Gr*",
        // highlighted grass is "Gr!", an ooze with 3 lives is "Oz3", and a plate holding a Bush is
        // "Pl:Bu".
        return Token(item.kind) + (item.super ? "*" : item.highlighted ? "!" : " ");
    }

    static string Active(UILabel label)
    {
        // "-" stands for a label that is missing or hidden in the hierarchy.
        return label != null && label.gameObject.activeInHierarchy ? label.text : "-";
    }

    /// <summary>The board (## unavailable, * super), the waiting item, the HUD and the open popups.</summary>
    public static string Describe()
    {
        var game = The.gameLogic;
        var lines = new List<string>();
        for (int row = 0; row < The.level.numberOfRows; row++)
        {
            var cells = new List<string>();
            for (int column = 0; column < The.level.numberOfColumns; column++)
            {
                var item = game.GetCell(column, row).item;
                // A cell with no item prints as "##".
                cells.Add(item == null ? "##" : Token(item));
            }
            lines.Add(string.Join(" ", cells));
        }
        var ui = The.ui;
        var goals = new UILabel[] { ui.scoresPanel.count, ui.destroyAllJellyPanel.count, ui.destroyAllChocolatePanel.count, ui.destroyAllOozePanel.count };
        // The first shown goal label wins. If none is shown, the goal lists every target item that
        // has an itemCount, as kind and count.
        var goal = goals.Select(Active).FirstOrDefault(text => text != "-")
            ?? string.Join(", ", UnityEngine.Object.FindObjectsOfType<TargetItem>().Where(t => t.itemCount != null).Select(t => t.itemCount.ItemKind + " " + t.count.text));
        lines.Add("next: " + (game.nextItem.HasItem() ? game.nextItem.GetKind() + (game.nextItem.selected ? " (held)" : "") : "none")
            + " | score " + Active(ui.scorePanel.label) + " | moves " + Active(ui.movesLabel) + " | time " + Active(ui.timerLabel)
            + " | goal " + goal + " | legend " + Active(ui.legend.label));
        // A booster shows its count when its count panel is active and its price otherwise. An
        // icon sprite name ending in "0" adds "(off)".
        lines.Add("boosters: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<BoosterButton>().Select(b => b.spell + " "
            + (b.countPanel.gameObject.activeSelf ? b.countLabel.text : b.priceLabel.text) + (b.icon.spriteName.EndsWith("0") ? " (off)" : ""))));
        foreach (var popup in UnityEngine.Object.FindObjectsOfType<IngamePopup>())
            lines.Add("popup " + popup.name + ": " + popup.text.Replace("\n", " / "));
        return string.Join(Environment.NewLine, lines);
    }

    /// <summary>The level's grid as the editor draws it, and the editor's mode.</summary>
    public static string DescribeEditor(EditorGui editor)
    {
        var level = (LevelConfig)editor.level;
        // The first line gives the mode and the number of tutorial steps. The grid follows with
        // "##" for unavailable cells.
        var lines = new List<string> { "mode " + editor.currentMode + " | tutorial steps " + level.tutorial.Count };
        for (int row = 0; row < level.numberOfRows; row++)
            lines.Add(string.Join(" ", Enumerable.Range(0, level.numberOfColumns).Select(column =>
            {
                var cell = level.GetCell(column, row);
                return cell.isAvalable ? Token(cell.startItem) : "##";
            })));
        return string.Join(Environment.NewLine, lines);
    }
}
