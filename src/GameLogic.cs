/*
 * Runs one level of a merge board game in Unity. It builds a grid of cells from the level config
 * and takes clicks to place the queued next item. Groups of at least three matching neighbours
 * merge into upgraded kinds, and after each move bears walk and chocolate spreads. Awake loads the
 * level, its limits and item generator. Start builds the field and starts play, either at once or
 * after a tutorial or mission popup. AfterMove runs each turn in a fixed order: resolve combos,
 * move bears, spread chocolate, count the move, check for a win, then a loss, then queue the next
 * item. Score, move, time and empty-cell counters feed the win and lose checks, which end in the
 * win coroutine or a lose popup sequence that can offer boosters.
 */
#region Using

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

#endregion

public class GameLogic : GameLogicAbstract {
    public Transform board;

    /// <summary>
    /// Holds the piece the player is about to place. IsSpellAvailable and LostByFullField read its
    /// kind, and GetEmptyCellForNext measures distances from its position.
    /// </summary>
    public NextItem nextItem;

    /// <summary>
    /// The item clicked last. A second click on the same item calls its OnClick instead of moving
    /// the selection.
    /// </summary>
    private Item CurrentSelection;

    public bool useChessColor;
    /// <summary>
    /// Starting gap between leftover crystals in the win coroutines. Each placed crystal cuts it by
    /// crystalDelayDelta down to minCrystalDelay: 0.25, 0.24, and so on, reaching 0.1 after fifteen
    /// crystals.
    /// </summary>
    private float crystalDelay = 0.25f;
    private float minCrystalDelay = 0.1f;
    private float crystalDelayDelta = 0.01f;
    /// <summary>
    /// The time loop ticks every delay / crystalPerSecond seconds, takes one second off the clock
    /// per tick and places a crystal on every second tick. With 0.25 that is one tick per 0.125 s.
    /// </summary>
    private int crystalPerSecond = 2;

    /// <summary>
    /// The four orthogonal offsets. XY fields default to zero, so each entry shifts only one axis
    /// by one.
    /// </summary>
    public static XY[] Neighbours = {
        new XY {x = -1},
        new XY {x = 1},
        new XY {y = -1},
        new XY {y = 1},
    };

    /// <summary>
    /// Makes CheckHint call ShowHint only once until ResetHintTimer clears this flag.
    /// </summary>
    private bool hintShown;
    /// <summary>
    /// One-shot flag set by BoosterKillerCandy and consumed by the next CustomTouch.
    /// </summary>
    private bool killerActivated;
    internal PreplantHighlight selection;

    /// <summary>
    /// Count of board cells without a real item. OnCreateItem lowers it and OnDestroyItem raises it
    /// for any kind other than None. Zero means the board is full, which GetRandomEmptyCell,
    /// IsSpellAvailable and LostByFullField rely on.
    /// </summary>
    internal int emptyCells;
    /// <summary>
    /// These three counts are compared with zero by the DestroyAll win conditions. This class never
    /// changes them.
    /// </summary>
    internal int jellyCount;
    internal int chocolateCount;
    internal int oozeCount;

    internal bool dev;

    /// <summary>
    /// Maps each registered chocolate kind to whether one of its pieces was killed since the last
    /// expansion. A true value makes that kind skip one spread, and the skip resets it to false.
    /// </summary>
    internal Dictionary<ItemKind, bool> chocolates = new Dictionary<ItemKind, bool>();

    /// <summary>
    /// A single shared list that GetCrystalCombo returns when nothing matches. Adding to it would
    /// leak into every later empty result.
    /// </summary>
    private List<Cell> emptyCombo = new List<Cell>();
    private BearPriorityComparer bearPriorityComparer = new BearPriorityComparer();
    /// <summary>
    /// Turns left in which ExpandChocolate does nothing. The Chocolate booster sets it and each
    /// move counts it down.
    /// </summary>
    private int chocolateBlockedForTurns;

    /// <summary>
    /// A group needs at least comboSize cells to merge. A group of superComboSize or more marks the
    /// result as super. comboDuration is passed to the merge animations.
    /// </summary>
    internal int comboSize = 3;
    internal int superComboSize = 4;
    internal float comboDuration = 0.2f;

    private float winDelay = 1f;

    /// <summary>
    /// Counter behind GenerateComboId. Each resolved combo gets a fresh value, starting at 1.
    /// </summary>
    private int comboId;

    /// <summary>
    /// Cleared once the win or lose popup is shown and reported by CanPopupsPauseGame.
    /// </summary>
    private bool canPopupsPauseGame = true;
    
    /// <summary>
    /// Derived from the limit rather than stored. With a limit of 25 and 20 moves made this gives
    /// 5. Boosters raise MoveLimit instead of lowering moves.
    /// </summary>
    public int MovesLeft {
        get { return MoveLimit - moves; }
    }

    public bool InputLocked { get; set; }

    // spells
    public override void CastBooster(SpellKind spellKind) {
        if (GlobalLogic.GetBoosterCount(spellKind) == 0) {
            return;
        }

        switch (spellKind) {
            case SpellKind.AddMoves:
                BoosterAddMoves(10);
                OnBoosterUsed(spellKind);
                break;
            case SpellKind.AddTime:
                BoosterAddTime(30);
                OnBoosterUsed(spellKind);
                break;
            case SpellKind.Crystal:
                SetNextItem(ItemKind.Crystal);
                OnBoosterUsed(spellKind);
                break;
            case SpellKind.Removal:
                SetNextItem(ItemKind.Removal);
                OnBoosterUsed(spellKind);
                break;
            case SpellKind.Chocolate:
                BoosterStopChocolate(5);
                OnBoosterUsed(spellKind);
                break;
            default:
                Debug.LogError("Unknown booster " + spellKind);
                break;
        }
        GlobalLogic.AddBoosterCount(spellKind, -1);
    }

    /// <summary>
    /// Sets the counter rather than adding to it, so a second cast restarts the block at five
    /// turns. It then refreshes the button so availability reflects the block.
    /// </summary>
    private void BoosterStopChocolate(int turns) {
        chocolateBlockedForTurns = turns;
        BoosterButton.UpdateBoosterButton(SpellKind.Chocolate);
    }

    /// <summary>
    /// Raises the limit. With a limit of 25 and 25 moves made, MovesLeft goes from 0 to 10, which
    /// lets a pending move-limit loss clear.
    /// </summary>
    private void BoosterAddMoves(int movesToAdd) {
        MoveLimit += movesToAdd;
        Debug.Log("Now moves: " + MoveLimit);
        The.ui.SetMoves(MovesLeft);
    }

    /// <summary>
    /// Works like BoosterAddMoves but on the time budget. TimeLeft comes from the base class and
    /// drops when TimeLimit grows.
    /// </summary>
    private void BoosterAddTime(int seconds) {
        TimeLimit += seconds;
        Debug.Log("Now time: " + TimeLimit);
        The.ui.SetTimer(TimeLeft);
    }

    /// <summary>
    /// Crystal and Removal are refused when the next item is already that kind. Chocolate needs
    /// some chocolate on the board and no block in effect. With no item waiting only Removal,
    /// AddMoves and AddTime on a full board are allowed, so a full board can go on and a limit that
    /// ran out on the move that filled it can be raised.
    /// </summary>
    public override bool IsSpellAvailable(SpellKind spell) {
        // An ended game or a running tutorial refuses every spell before the per-kind rules apply.
        if (gameEnded)
            return false;
        if (!nextItem.HasItem() && !(emptyCells == 0 && (spell == SpellKind.Removal || spell == SpellKind.AddMoves || spell == SpellKind.AddTime)))
            return false;
        if (TutorialInProgress())
            return false;
        switch (spell) {
            case SpellKind.Crystal:
                return nextItem.GetKind() != ItemKind.Crystal;
            case SpellKind.Removal:
                return nextItem.GetKind() != ItemKind.Removal;
            case SpellKind.Chocolate:
                return chocolateCount > 0 && chocolateBlockedForTurns == 0;
            default:
                return true;
        }
    }

    /// <summary>
    /// Only arms the flag. The effect happens on the next CustomTouch.
    /// </summary>
    private void BoosterKillerCandy() {
        killerActivated = true;
    }

    public bool CustomTouch(Item item) {
        return CustomTouch(item.cell);
    }

    /// <summary>
    /// When armed, clears the flag before activating the killer on this cell and returns true to
    /// say the touch was used up. Otherwise it returns false and the touch goes on as usual.
    /// </summary>
    public bool CustomTouch(Cell cell) {
        if (killerActivated) {
            killerActivated = false;
            cell.ActivateKiller();
            return true;
        }
        return false;
    }

    public void ProcessWinTargetOnCreate(ItemKind kind, int x, int y) {
        ProcessWinTarget(kind, x, y, false);
    }

    public void ProcessWinTargetOnDestroy(ItemKind kind, int x, int y) {
        ProcessWinTarget(kind, x, y, true);
    }

    /// <summary>
    /// One event can count toward several targets, because every non-empty target whose Fits
    /// accepts the kind, position and create/destroy flag is decreased by one. Once a target
    /// reaches zero its marker on the cell at (x, y) is removed. The UI is synced after each hit.
    /// </summary>
    private void ProcessWinTarget(ItemKind kind, int x, int y, bool destroy) {
        foreach (var targetItem in targetItems) {
            if (targetItem.Empty()) {
                continue;
            }
            if (!targetItem.Fits(The.level.WinCondition, kind, x, y, destroy)) {
                continue;
            }
            GameSounds.instance.PlaySound(GameSounds.SoundType.TargetMet);
            targetItem.Decrease();
            if (targetItem.Empty()) {
                GetCell(x, y).RemoveTargetMarker();
            }
            UpdateGoal();
        }
    }

    /// <summary>
    /// Creations with the Animation source skip score and appear sound but still lower emptyCells.
    /// Build targets count only on Build win conditions and only for User creations, so filling the
    /// board from config does not count toward them.
    /// </summary>
    public void OnCreateItem(Item item, CreationSource source, bool flushScores = true) {
        if (source != CreationSource.Animation) {
            if (item.AddScoreOnCreate())
                AddScore(item.GetScore(), item, flushScores);
            if (ItemKindHelper.HasAppearSound(item.kind))
                GameSounds.instance.PlayAppearSound(item.kind);
        }
        
        if (item.kind != ItemKind.None)
            emptyCells--;

        item.TriggerAnimation(source);

        if (The.level.WinCondition != WinCondition.BuildTargetItems && The.level.WinCondition != WinCondition.BuildTargetItemsSomewhere)
            return;

        if (source != CreationSource.User)
            return;

        ProcessWinTargetOnCreate(item.kind, item.cell.column, item.cell.row);
    }

    /// <summary>
    /// Mirrors OnCreateItem: emptyCells goes back up for real kinds and score is added when the
    /// item allows it. Destroy targets are checked on every win condition and Fits decides. A
    /// Crystal object whose kind was rewritten by a combo also counts as a destroyed crystal.
    /// </summary>
    public void OnDestroyItem(Item item, bool flushScores = true) {
        if (item.kind != ItemKind.None)
            emptyCells++;

        if (item.AddScoreOnDestroy())
            AddScore(item.GetScore(), item, flushScores);

        if (ItemKindHelper.HasDestroySound(item.kind))
            GameSounds.instance.PlayDestroySound(item.kind);

        ProcessWinTargetOnDestroy(item.kind, item.cell.column, item.cell.row);

        if (item is Crystal && item.kind != ItemKind.Crystal) {
            ProcessWinTargetOnDestroy(ItemKind.Crystal, item.cell.column, item.cell.row);
        }
    }

    private void UpdateGoal() {
        The.ui.Sync();
    }

    /// <summary>
    /// Points first collect on the item's cell. With flush false they stay there until a later
    /// flushing call on the same cell or FlushScores. A flush moves the whole cell cache into
    /// score, not just this value. The target sound plays only on the crossing: with target 1000,
    /// score 950 and a cache of 100, score becomes 1050 and 950 &lt; 1000 &lt;= 1050 fires it.
    /// Floating text appears only for a positive cache.
    /// </summary>
    private void AddScore(int value, Item context, bool flush) {
        context.cell.cachedScore += value;
        if (!flush)
            return;

        int old = context.cell.cachedScore;
        context.cell.cachedScore = 0;
        
        score = score + old;
        if (score - old < The.level.TargetScore && score >= The.level.TargetScore)
            GameSounds.instance.PlaySound(GameSounds.SoundType.TargetMet);
        
        The.ui.SyncScore();
        UpdateGoal();
        
        if (old > 0)
            GuiBase.SpawnColoredText(context.transform.position, old);
    }

    /// <summary>
    /// Moves every cell's pending points into score without UI updates or floating text. CheckLose
    /// calls it so points still cached from the last move are judged.
    /// </summary>
    private void FlushScores() {
        int total = 0;
        foreach (var cell in cells) {
            total += cell.cachedScore;
            cell.cachedScore = 0;
        }
        score = score + total;
    }
    
    /// <summary>
    /// The gameEnded guard lets repeated calls, from CheckWin, the lose coroutine or cheats, start
    /// the win sequence only once. gameFinished stops input, the clock and lose checks, and
    /// gameEnded makes every spell unavailable.
    /// </summary>
    public override void Win() {
        if (gameEnded) {
            return;
        }
        base.Win();
        gameEnded = true;
        gameFinished = true;
        BoosterButton.UpdateAllBoosterButtons();
        StartCoroutine(WinCoroutine());
    }

    /// <summary>
    /// Clears the queued item so the player cannot place more. After the optional two-unit win
    /// effect, played while paused, leftover moves and then leftover time become crystals. Each
    /// crystal is run through CheckCombo so it can merge and score before LevelComplete.
    /// </summary>
    private IEnumerator WinCoroutine() {
        nextItem.Clear();

        yield return new WaitForSeconds(0.75f);

        GameSounds.instance.PlaySound(GameSounds.SoundType.GameWon);

        if (The.ui.winEffect != null) {
            The.ui.winEffect.SetActive(true);
            Pause();
            RealTimer t = new RealTimer(2);
            while (!t.IsEnded()) {
                yield return null;
            }
            Unpause();
            The.ui.winEffect.SetActive(false);
        }

        if (MovesLeft > 0)
            yield return StartCoroutine(AddCrystalsForMoves(crystalDelay));

        if (TimeLeft > 0)
            yield return StartCoroutine(AddCrystalsForTime(crystalDelay));

        yield return new WaitForSeconds(winDelay);
        
        LevelComplete();
    }

    /// <summary>
    /// Each crystal uses up one move through IncMoves, so the loop ends when MovesLeft hits zero or
    /// the board has no empty cell. The chosen cell holds a None placeholder, which is killed
    /// before the crystal fills it.
    /// </summary>
    private IEnumerator AddCrystalsForMoves(float delay) {
        while (MovesLeft > 0) {
            yield return new WaitForSeconds(delay);
            var cell = GetRandomEmptyCell();
            if (cell == null) {
                break;
            }
            cell.item.Kill();
            cell.Fill(ItemKind.Crystal);
            CheckCombo(cell);
            IncMoves();
            delay = Mathf.Max(delay - crystalDelayDelta, minCrystalDelay);
        }
    }

    /// <summary>
    /// Each tick takes one second off the remaining time, but a crystal lands only on every
    /// crystalPerSecond-th tick. With 6 seconds left and crystalPerSecond 2 that makes six ticks
    /// and three crystals. The delay shrinks only when a crystal is placed.
    /// </summary>
    private IEnumerator AddCrystalsForTime(float delay) {
        int counter = 0;
        while (TimeLeft > 0) {
            yield return new WaitForSeconds(delay / crystalPerSecond);

            var cell = GetRandomEmptyCell();
            if (cell == null) {
                break;
            }
            counter++;
            if (counter % crystalPerSecond == 0) {
                cell.item.Kill();
                cell.Fill(ItemKind.Crystal);
                CheckCombo(cell);
                delay = Mathf.Max(delay - crystalDelayDelta, minCrystalDelay);
            }
            IncTimeWinCoroutine(1);
        }
    }

    /// <summary>
    /// isFirstPass is read before SetLevelCompleted marks the level; reading it afterwards would
    /// always give false. Stats need a progress object, and rewards are given only in Campaign.
    /// timeScale is reset to 1 after the popup is requested.
    /// </summary>
    private void LevelComplete() {
        Debug.Log("WIN: " + The.level.WinCondition);

        if (The.gameKind == GameKind.Campaign) {
            var isFirstPass = false;
            if (The.progress != null) {
                if (!ProgressLogic.IsLevelCompleted(The.level)) {
                    isFirstPass = true;
                }
                ProgressLogic.SetLevelCompleted(The.level.Campaign, The.level.Index, score);
                int stars = ProgressLogic.GetStars(The.level);
                LevelStat.CollectLevelStat(The.level.IndexTotal, score, stars, string.Empty, true, !isFirstPass, UsedBoostersCount(), startingRubies,
                    Wealth.Get(WealthType.RUBIES) - startingRubies, Wealth.Get(WealthType.RUBIES));
            }

            GlobalLogic.ApplyReward(The.level, isFirstPass);
        }
        canPopupsPauseGame = false;
        WinLevelPopup.ShowPopup(The.scenesLogic.QuitGame);

        SpecialSaleManager.Trigger(SpecialSaleZone.WIN);
        Time.timeScale = 1;
    }

    /// <summary>
    /// Returns true only when this call started the win. It refuses before StartGame, after the
    /// game finished, or while PintHelper.WasHacked is set.
    /// </summary>
    public bool CheckWin() {
        if (!gameStarted || gameFinished || PintHelper.WasHacked) {
            return false;
        }
        if (IsWin()) {
            Win();
            return true;
        }
        return false;
    }

    /// <summary>
    /// All four target-based conditions share the targetItems list, and None never wins. An
    /// unlisted condition logs an error and counts as not won.
    /// </summary>
    private bool IsWin() {
        switch (The.level.WinCondition) {
            case WinCondition.None:
                return false;
            case WinCondition.Scores:
                return CheckScores();
            case WinCondition.BuildTargetItems:
            case WinCondition.DestroyTargetItemsSomewhere:
            case WinCondition.BuildTargetItemsSomewhere:
            case WinCondition.DestroyTargetItems:
                return EmptyTargetItems();
            case WinCondition.DestroyAllJelly:
                return CheckJelly();
            case WinCondition.DestroyAllChocolate:
                return CheckChocolate();
            case WinCondition.DestroyAllOoze:
                return CheckOoze();
        }
        Debug.LogError("Unknown win condition: " + The.level.WinCondition);
        return false;
    }

    private bool CheckJelly() {
        return jellyCount == 0;
    }

    private bool CheckChocolate() {
        return chocolateCount == 0;
    }

    private bool CheckOoze() {
        return oozeCount == 0;
    }

    private bool CheckScores() {
        return score >= The.level.TargetScore;
    }

    /// <summary>
    /// Also true for an empty target list.
    /// </summary>
    private bool EmptyTargetItems() {
        foreach (var targetItem in targetItems) {
            if (!targetItem.Empty()) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Input first, then the clock, so a click and a timeout in the same frame are handled in that
    /// order.
    /// </summary>
    private void Update() {
        ProcessInput();
        IncTime();
        Cheats();
    }

    /// <summary>
    /// GlobalLogic.Cheats runs whatever the setting. The key checks below work only with
    /// GlobalSetup.cheats on. The F11 variants differ only in the extra arguments passed to
    /// Utils.GetKeyDown.
    /// </summary>
    private void Cheats() {
        GlobalLogic.Cheats();
        
        if (!GlobalSetup.cheats)
            return;

        if (Utils.GetKeyDown(KeyCode.F11)) {
            Win();
        }
        if (Utils.GetKeyDown(KeyCode.F11, false, true)) {
            Lose(LostCondition.TimeOut);
        }
        if (Utils.GetKeyDown(KeyCode.F11, false, false, true)) {
            Lose(LostCondition.MovesOut);
        }
        if (Utils.GetKeyDown(KeyCode.F11, true)) {
            Lose(LostCondition.FullField);
        }
        if (Utils.GetKeyDown(KeyCode.F8)) {
            Wealth.Add(WealthType.RUBIES, 1000, TransactionType.Cheats);
        }
    }

    /// <summary>
    /// Acts only on the frame the left button goes down, and only with input unlocked, no popup, no
    /// pause, the game running and the pointer off the GUI. The hit collider decides the rest.
    /// Another item moves the selection. The selected item again calls its OnClick. Empty space
    /// clears the selection. A collider without an Item clears the selection too, because curr is
    /// null.
    /// </summary>
    private void ProcessInput() {
        if (InputLocked)
            return;
        
        if (!Input.GetMouseButtonDown(0))
            return;
        
        if (IngamePopup.PopupsShown())
            return;
        
        if (Paused)
            return;
        
        if (gameFinished)
            return;
        
        if (GuiBase.IsOnGuiElement(Input.mousePosition))
            return;
        
        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        var hit = Physics2D.GetRayIntersection(ray, float.PositiveInfinity);
        
        if (hit.collider != null) {
            var curr = hit.transform.gameObject.GetComponent<Item>();
            
            if (curr == null && CurrentSelection == null)
                return;
            
            if (curr != null && !curr.IsAvailable())
                return;
            
            if (CurrentSelection != null) {
                // The queued piece goes back off the board when the click leaves the board or
                // lands on an occupied item, for example a click on a tree. A click on another
                // empty cell keeps it on the board.
                bool offBoard = curr == null || curr.kind != ItemKind.None;
                Unselect(CurrentSelection, offBoard);

                // The item was unselected above, so if OnClick returns false it must be selected
                // again to stay highlighted.
                if (CurrentSelection == curr) {
                    if (!CurrentSelection.OnClick()) {
                        Select(CurrentSelection);
                    }

                    The.ui.FinishTutorial();
                    return;
                }
            }

            if (curr != null) {
                The.ui.ProceedTutorial(1);
                Select(curr);
            }
            
            CurrentSelection = curr;
        }
        else {
            if (CurrentSelection != null) {
                The.ui.ProceedTutorial(0);
                Unselect(CurrentSelection, true);
                CurrentSelection = null;
            }
        }
    }

    /// <summary>
    /// Only when the item accepts selection does the queued piece move onto its cell: empty cells
    /// pass false as the third argument for Removal and true otherwise, while normal items use the
    /// defaults. Plates never get the highlight, even if Select returned false.
    /// </summary>
    private void Select(Item item) {
        if (item.Select()) {
            if (item is EmptyItem) {
                var kind = The.gameLogic.nextItem.GetKind();
                nextItem.Select();
                nextItem.Move(item.cell, true, kind != ItemKind.Removal);
            }
            if (item is NormalItem) {
                nextItem.Select();
                nextItem.Move(item.cell);
            }
        }
        if (!(item is Plate)) {
            ShowSelection(item.cell.position);
        }
    }

    private void Unselect(Item item, bool offBoard = false) {
        item.Unselect();
        nextItem.Unselect(offBoard);
        selection.Hide();
    }

    /// <summary>
    /// Clears the callback first so later tutorial screens do not restart this. The first level
    /// then gets its item after half a second.
    /// </summary>
    private void AfterTutorialScreenClose() {
        OnTutorialScreenClose = null;
        StartCoroutine(PrepareNextItemAfterDelay());
    }

    /// <summary>
    /// StartGame skips SetNextItem on the first level, so there the first item arrives only after
    /// the tutorial screen closes.
    /// </summary>
    private IEnumerator PrepareNextItemAfterDelay() {
        yield return new WaitForSeconds(0.5f);
        if (FirstLevel())
            SetNextItem();
    }

    private WeightedChance nextItemChance;
    
    /// <summary>
    /// Built once in Awake. A level with its own generator list uses each entry's count, offset,
    /// interval and limit. Otherwise every ItemKind value is added with the weight from
    /// ItemKindHelper and zero offset and interval.
    /// </summary>
    private void PrepareNextItem() {
        nextItemChance = new WeightedChance(ItemKind.Grass);
        if (The.level.ItemGenerator.Count > 0) {
            foreach (var itemGeneratorConfig in The.level.ItemGenerator) {
                nextItemChance.Add(itemGeneratorConfig.ItemKind, itemGeneratorConfig.Count, itemGeneratorConfig.Offset, itemGeneratorConfig.Interval, itemGeneratorConfig.Limit);
            }
        }
        else {
            foreach (ItemKind kind in Enum.GetValues(typeof(ItemKind))) {
                nextItemChance.Add(kind, ItemKindHelper.GetWeight(kind), 0, 0);
            }
        }
    }

    /// <summary>
    /// Campaign, Editor and RandomServerLevel load The.nextLevel. Any other kind runs the dev level
    /// with a fixed random seed of 0, no-op integration callbacks and a default save. The level
    /// object is instantiated and assigned before anything reads The.level, so PrepareNextItem and
    /// both limits see the new level. The target and preset lists are copied so removing entries
    /// during play leaves the level's own lists intact.
    /// </summary>
    public override void Awake() {
        base.Awake();
        Time.timeScale = GlobalSetup.GetTimeScale();
        GlobalSetup.CheckProjectSettings();

        if (The.gameKind == GameKind.Campaign) {
            IntegrationCallbacks.OnPaymentSystemInit = delegate
            {
               
            };
        }
        Music.Play(MusicTrackKind.InGame);

        LevelConfig levelConfig;
        if (The.gameKind == GameKind.Campaign || The.gameKind == GameKind.Editor || The.gameKind == GameKind.RandomServerLevel) {
            levelConfig = The.nextLevel as LevelConfig;
        }
        else {
            dev = cheats;
            levelConfig = DevLevel as LevelConfig;
            UnityEngine.Random.seed = 0;

            IntegrationCallbacks.OnProgressReady = delegate
            {
            };
            IntegrationCallbacks.OnLoginFailed = delegate
            {
            };
            IntegrationCallbacks.OnConnectionFailed = delegate
            {
            };
            IntegrationCallbacks.OnRubiesChanged = delegate
            {
            };
            IntegrationCallbacks.OnLoadFromBackup = delegate
            {
            };
            IntegrationCallbacks.OnFriendsReceived = delegate
            {
            };
            IntegrationCallbacks.OnPaymentSystemInit = delegate
            {
            };
            IntegrationCallbacks.ShowGiftsAndBonusesPopup = delegate
            {
            };

            The.progress = Progress.CreateDefaultSave();
        }

        IntegrationCallbacks.UpdateBoosterButton = BoosterButton.UpdateBoosterButton;
        Integration.Init();

        GameObject obj =
            Instantiate(levelConfig.gameObject) as GameObject;
        The.levelAbstract = obj.GetComponent<LevelConfig>();
        The.level.Check();
        PrepareNextItem();
        MoveLimit = GlobalLogic.GetLimitUsingDynamicDifficulty(The.level, The.level.MoveLimit);
        TimeLimit = GlobalLogic.GetLimitUsingDynamicDifficulty(The.level, The.level.TimeLimit);
        score = 0;
        moves = 0;
        passedTime = 0;
        
        ZenmerexHelper.SendEventHit("Levels", CampaignLevelIndex.GetLevelNumber(The.level).ToString(), "Start", 0);

        targetItems = new List<ItemCount>(The.level.TargetCandies);
        movePreset = new List<ItemCount>(The.level.movePreset);
    }

    /// <summary>
    /// In Campaign one life is taken at level start unless lives are unlimited. The field is
    /// created before the tutorial because SetupTutorial touches every cell. Play starts at once
    /// for dev, the editor, or when the tutorial popup reports true. Otherwise a timed MissionPopup
    /// calls StartGame when dismissed.
    /// </summary>
    private void Start() {
        The.ui.TimePanel.SetLimit((int) TimeLimit);
        The.ui.MovesPanel.SetLimit(MoveLimit);

        selection = AddChild(GamePrefabs.instance.selection, Vector3.zero).GetComponent<PreplantHighlight>();
        selection.Hide();

        ZenmerexHelper.SendAppScreenHit("level_" + The.level.Campaign + "_" + The.level.Index);

        if (The.gameKind == GameKind.Campaign && !Wealth.HasUnlimitedLives()) {
            Wealth.Consume(WealthType.LIVES, 1, TransactionType.SpendLife);
            Debug.Log("Taking one live. Left:" + Wealth.Get(WealthType.LIVES));
        }
        
        The.ui.SyncScore();
        The.ui.SetMoves(MovesLeft);

        CreateField();

        The.ui.SetWinCondition(The.level.WinCondition);

        bool proceed = false;
        if (The.config.HasFlag(Flag.SHOW_TUTORIAL)) {
            OnTutorialScreenClose = AfterTutorialScreenClose;
            proceed = CreateTutorial();
        }
        
        if (dev || The.gameKind == GameKind.Editor || proceed) {
            StartGame();
        }
        else {
            UIUtils.SetTimeout(() => MissionPopup.ShowPopup(The.level, StartGame), 1000, "MissionPopup");
        }


        BoosterButton.UpdateAllBoosterButtons();
    }

    /// <summary>
    /// IncTime does not wait for gameStarted, so passedTime is reset here to drop any time spent
    /// behind the mission popup.
    /// </summary>
    private void StartGame() {
        GameSounds.instance.PlaySound(GameSounds.SoundType.GameStart);
        gameStarted = true;
        passedTime = 0;
        if (!FirstLevel())
            SetNextItem();
        UpdateGoal();
    }

    public void ShowSelection(Vector3 pos) {
        selection.ShowAt(pos);
    }

    public void MoveNextItem(Cell pos, bool savePos = true, bool tween = false, Vector3? offset = null) {
        nextItem.Move(pos, savePos, tween, offset);
    }

    /// <summary>
    /// The queue is cleared first. If no cell can take the chosen kind the queue stays empty and a
    /// loss check runs. The kind is drawn before that test, so a move preset entry is used up even
    /// when it cannot be placed.
    /// </summary>
    public void SetNextItem(ItemKind? forceKind = null) {
        nextItem.Clear();
        var kind = forceKind != null ? forceKind.Value : GetNextItemKind();
        var cellEmpty = GetEmptyCellForNext(kind);
        
        if (cellEmpty == null) {
            CheckLose();
            return;
        }
        
        nextItem.SetItem(kind);
        The.ui.HideLegend();
        BoosterButton.UpdateAllBoosterButtons();
    }

    private List<ItemCount> targetItems;

    /// <summary>
    /// The move preset takes priority and its front entry is used up one count at a time. With a
    /// preset of Grass x2 then Random x1, calls give Grass, Grass (entry removed), then the Random
    /// entry is used up and a weighted draw decides.
    /// </summary>
    private ItemKind GetNextItemKind() {
        if (movePreset.Count > 0) {
            var item = movePreset[0];
            item.Decrease();
            if (item.Empty()) {
                movePreset.RemoveAt(0);
            }
            if (item.ItemKind != ItemKind.Random) {
                return item.ItemKind;
            }
        }
        return (ItemKind)nextItemChance.GetValue();
    }

    /// <summary>
    /// Returns null at once when emptyCells is zero. Otherwise it picks uniformly among available
    /// cells whose item is the None placeholder.
    /// </summary>
    private Cell GetRandomEmptyCell()
    {
        if (emptyCells == 0) {
            return null;
        }

        List<Cell> cellsList = new List<Cell>();
        foreach (var cell in cells) {
            if (cell.item == null) {
                continue;
            }
            if (!cell.IsAvailable()) {
                continue;
            }
            if (cell.item.kind == ItemKind.None) {
                cellsList.Add(cell);
            }
        }
        return cellsList[UnityEngine.Random.Range(0, cellsList.Count)];
    }

    /// <summary>
    /// Removal needs an occupied cell. Other kinds need a None cell or a plate, and occupied plates
    /// are skipped outside the tutorial. Of the candidates, the one closest to the queued piece's
    /// position wins. The strict comparison keeps the earlier cell on ties. Returns null when no
    /// cell qualifies.
    /// </summary>
    private Cell GetEmptyCellForNext(ItemKind kind) {
        Cell marked = null;
        foreach (var cell in cells) {
            if (cell.item == null)
                continue;
            if (!cell.IsAvailable())
                continue;
            if (kind == ItemKind.Removal) {
                if (cell.item.kind == ItemKind.None) {
                    continue;
                }
            } else {
                if (cell.item.kind != ItemKind.None && !ItemKindHelper.IsPlate(cell.item.kind)) {
                    continue;
                }
                if (ItemKindHelper.IsPlate(cell.item.kind) && (cell.item as Plate).Occupied() && !TutorialInProgress()) {
                    continue;
                }
            }
            if (marked != null && !((cell.position - nextItem.position).magnitude < (marked.position - nextItem.position).magnitude)) {
                continue;
            }
            marked = cell;
        }
        return marked;
    }

    #region Movements

    private List<ItemCount> movePreset;

    #endregion

    #region Board creation and management

    internal Cell[,] cells;

    /// <summary>
    /// The array is indexed [row, column] while Cell is built from (column, row), which matches
    /// GetCell(x, y) taking column first.
    /// </summary>
    private void CreateField() {
        cells = new Cell[The.level.numberOfRows, The.level.numberOfColumns];
        for (int i = 0; i < The.level.numberOfColumns; i++) {
            for (int j = 0; j < The.level.numberOfRows; j++) {
                Cell cell = new Cell(i, j);
                cells[j, i] = cell;
            }
        }

        FillBoard();
        PrepareTargetCells();
    }

    /// <summary>
    /// GetCell gives null for coordinates outside the board, so such targets get no marker but
    /// still count toward the win.
    /// </summary>
    private void PrepareTargetCells() {
        foreach (var targetItem in targetItems) {
            var cell = GetCell(targetItem.x, targetItem.y);
            if (cell == null) {
                continue;
            }
            cell.AddTargetMarker(targetItem.ItemKind, The.level.WinCondition);
        }
    }

    /// <summary>
    /// Each cell is filled in its own try, so one bad cell config is logged and the rest of the
    /// board still fills.
    /// </summary>
    private void FillBoard() {
        foreach (var cell in cells) {
            try {
                cell.Fill(cell.config);
            } catch (Exception e) {
                Debug.LogError(e);
            }
        }
        ResetHintTimer();
    }

    #endregion

    public void ResetHintTimer() {
        hintShown = false;
    }

    /// <summary>
    /// Only the first call after ResetHintTimer reaches ShowHint.
    /// </summary>
    private void CheckHint() {
        if (hintShown == false) {
            hintShown = true;
            ShowHint();
        }
    }

    #region Saving

    /// <summary>
    /// The clone's limits become what is left, so a restored level continues with the remaining
    /// moves and time. Unavailable cells keep the clone's item config. A null cell aborts the whole
    /// save with null rather than returning a partial state.
    /// </summary>
    public LevelConfig SaveLevelState() {
        var level = The.level.Clone();

        level.MoveLimit = MovesLeft;
        level.TimeLimit = TimeLeft;

        for (int i = 0; i < level.numberOfColumns; ++i) {
            for (int j = 0; j < level.numberOfRows; ++j) {
                var cell = GetCell(i, j);
                if (cell == null) {
                    Debug.LogError("Could not save level state: cell at " + i + ":" + j + " is null");
                    return null;
                }
                var config = level.GetCell(i, j);
                config.isAvalable = cell.available;
                if (cell.available) {
                    config.startItem = cell.item.kind;
                    config.lives = cell.item.GetLives();
                }
            }
        }

        return level;
    }

    #endregion

    #region Win/Lose

    /// <summary>
    /// Both limit checks also require the level to enable that kind of limit, so a level without a
    /// move limit never loses by moves.
    /// </summary>
    private bool LostByMoveLimit() {
        return moves >= MoveLimit && The.level.IsMoveLimit;
    }

    private bool LostByTimeLimit() {
        return passedTime >= TimeLimit && The.level.IsTimeLimit;
    }

    /// <summary>
    /// A full board is not lost while a Removal is queued, because it can still clear a cell.
    /// </summary>
    private bool LostByFullField() {
        return (emptyCells == 0 && (!nextItem.HasItem() || nextItem.GetKind() != ItemKind.Removal));
    }

    /// <summary>
    /// When several hold at once the order decides the reported reason: moves, then time, then full
    /// field.
    /// </summary>
    private LostCondition? IsGameLost() {
        if (LostByMoveLimit())
            return LostCondition.MovesOut;
        if (LostByTimeLimit())
            return LostCondition.TimeOut;
        if (LostByFullField())
            return LostCondition.FullField;
        return null;
    }

    #endregion

    #region Card Checkers

    /// <summary>
    /// Pending cell scores are flushed first, so a Scores level whose target is reached by the last
    /// move's points does not start the lose sequence.
    /// </summary>
    private void CheckLose() {
        if (!gameStarted)
            return;
        if (gameFinished)
            return;

        var lost = IsGameLost();
        if (lost != null) {
            FlushScores();
            if (CheckScores() && The.level.WinCondition == WinCondition.Scores)
                return;
            StartCoroutine(CheckLoseCoroutine());
        }
    }

    Timer checkLoseTimer = new Timer();
    /// <summary>
    /// Allows one lose coroutine at a time. Every popup path either ends the game or clears it so a
    /// later CheckLose can start again.
    /// </summary>
    bool checkLoseStarted;

    /// <summary>
    /// Polls once a second while some loss condition holds. When the timer allows, a win is
    /// preferred over a loss. Otherwise the current reason starts PreLose, which checks for a win
    /// once more and then offers the matching booster through MayLose. If the loss still holds
    /// after the popup, the game is lost. If the booster was used, the flag is cleared and
    /// CheckLose runs again.
    /// </summary>
    private IEnumerator CheckLoseCoroutine() {

        if (checkLoseStarted)
            yield break;

        checkLoseStarted = true;

        Debug.Log("CheckLoseCoroutine");

        while (IsGameLost() != null) {
            if (checkLoseTimer.IsEnded()) {
                if (IsWin()) {
                    Win();
                    yield break;
                }

                var lost = IsGameLost();
                if (lost == null)
                    break;

                switch (lost) {
                    case LostCondition.MovesOut:
                        Debug.Log("IsGameEndedByMoveLimit");
                        PreLose(() => {
                            if (LostByMoveLimit()) {
                                MayLose(SpellKind.AddMoves, () => {
                                    if (LostByMoveLimit())
                                        Lose(LostCondition.MovesOut);
                                    else
                                        checkLoseStarted = false;
                                }, () => {
                                    checkLoseStarted = false;
                                    CheckLose();
                                });
                            } else {
                                checkLoseStarted = false;

                            }
                        });
                        yield break;

                    case LostCondition.TimeOut:
                        Debug.Log("IsGameEndedByTimeLimit");
                        PreLose(() => {
                            if (LostByTimeLimit()) {
                                MayLose(SpellKind.AddTime, () => {
                                    if (LostByTimeLimit())
                                        Lose(LostCondition.TimeOut);
                                    else
                                        checkLoseStarted = false;
                                }, () => {
                                    checkLoseStarted = false;
                                    CheckLose();
                                });
                            } else {
                                checkLoseStarted = false;

                            }
                        });
                        yield break;

                    case LostCondition.FullField:
                        Debug.Log("IsGameEndedByFullField");
                        PreLose(() => {
                            if (LostByFullField()) {
                                MayLose(SpellKind.Removal, () => {
                                    if (LostByFullField())
                                        Lose(LostCondition.FullField);
                                    else
                                        checkLoseStarted = false;
                                }, () => {
                                    checkLoseStarted = false;
                                    CheckLose();
                                });
                            } else {
                                checkLoseStarted = false;

                            }
                        });
                        yield break;
                }
            }
            yield return new WaitForSeconds(1);
        }

        checkLoseStarted = false;

        Debug.Log("CheckLoseCoroutine finish");
    }

    /// <summary>
    /// With the spell castable now, the use popup's outcome is judged by whether any loss still
    /// holds. Otherwise the buy popup runs, and if the spell became castable it is cast at once and
    /// counted as bought. The "not bought" callbacks re-check the loss before calling Lose.
    /// </summary>
    private void MayLose(SpellKind spell, Action onNotBuyBooster, Action onBuyBooster) {
        Action onFinishBuy = () => {
            if (GlobalLogic.CanCastNow(spell)) {
                The.gameLogic.CastBooster(spell);
                onBuyBooster();
            } else {
                onNotBuyBooster();
            }
        };
        Action onFinishUse = () => {
            Debug.LogError("onFinishUse Unlock on MayLose");
            if (IsGameLost() != null) {
                onNotBuyBooster();
            } else {
                onBuyBooster();
            }
        };
        if (GlobalLogic.CanCastNow(spell)) {
            SpellPopup.ShowPopup(spell, onFinishUse);
        } else {
            Debug.Log("BuySpellPopup.ShowPopup");
            BuySpellPopup.ShowPopup(spell, false, onFinishBuy);
        }
    }

    /// <summary>
    /// Runs the win check through a coroutine and calls the callback only when the level is not
    /// won.
    /// </summary>
    private void PreLose(Action onIfNotWin) {
        StartCoroutine(PreLoseCoroutine(onIfNotWin));
    }

    private IEnumerator PreLoseCoroutine(Action onIfNotWin) {
        if (!CheckWin()) {
            onIfNotWin();
        }
        yield break;
    }

    /// <summary>
    /// The order matters. Combos resolve first so merged cells free space for bears and chocolate.
    /// The move is counted before the win and lose checks so the last move counts against the
    /// limit. Win is tested before lose so a winning final move wins. SetNextItem runs last and
    /// itself checks for a loss when no cell fits.
    /// </summary>
    public void AfterMove(Cell cell) {
        CheckCombo(cell);
        MoveBears();
        ExpandChocolate();
        IncMoves();
        UpdateGoal();

        CheckTutorial();

        if (CheckWin()) {
            return;
        }
        CheckLose();
        CheckHint();
        SetNextItem();
    }

    #endregion

    #region Tutorial

    /// <summary>
    /// Null means no tutorial is running. Otherwise it indexes The.level.tutorial.
    /// </summary>
    internal int? tutorialStep = null;

    /// <summary>
    /// Advances one step per move. Stepping past the last entry switches the tutorial off, which
    /// also closes its popup.
    /// </summary>
    public void CheckTutorial() {
        if (tutorialStep != null) {
            tutorialStep++;
            if (tutorialStep >= The.level.tutorial.Count) {
                DisableTutorial();
            } else {
                SetupTutorial();
            }
        }
    }

    private bool TutorialInProgress() {
        return tutorialStep != null && tutorialStep < The.level.tutorial.Count;
    }

    private void DisableTutorial() {
        tutorialStep = null;
        SetupTutorial();
    }

    /// <summary>
    /// Seeds Unity's random generator with the level's tutorial seed so generated items repeat the
    /// same way on every run. Returns SetupTutorial's result, which Start uses to decide whether to
    /// skip the mission popup.
    /// </summary>
    private bool CreateTutorial() {
        if (The.level.tutorial.Count > 0) {
            UnityEngine.Random.seed = The.level.tutorialRandomSeed;
            tutorialStep = 0;
            return SetupTutorial();
        }
        return false;
    }
    /// <summary>
    /// Every cell is refreshed for the current step first. The popup is anchored at the last
    /// available cell in the array's row-major order, meaning the highest row, then highest column.
    /// Returns the popup's result, or false when the tutorial ended or no cell is available.
    /// </summary>
    private bool SetupTutorial() {
        for (int i = 0; i < The.level.numberOfRows; ++i) {
            for (int j = 0; j < The.level.numberOfColumns; ++j) {
                GetCell(j, i).SetupTutorial();
            }
        }
        if (tutorialStep != null) {
            The.ui.ProceedTutorial(0);
            var step = The.level.tutorial[(int)tutorialStep];
            Cell fromCell = null;
            foreach (var cell in cells) {
                if (cell.IsAvailable()) {
                    fromCell = cell;
                }
            }
            if (fromCell != null) {
                return TutorialScreen.ShowPopup(step.tutorialKind, board.TransformPoint(fromCell.position), OnTutorialScreenClose);
            }
        } else {
            TutorialScreen.CloseTutorialPopup();
        }
        return false;
    }

    public bool FirstLevel() {
        return The.level.IndexTotal == 1;
    }

    public Action OnTutorialScreenClose;

    #endregion

    #region Inc functions

    private void IncMoves() {
        moves++;
        The.ui.SetMoves(MovesLeft);
    }

    /// <summary>
    /// Runs every frame until the game finishes, including before StartGame resets the clock.
    /// CheckLose may be called on many frames once time runs out, and checkLoseStarted keeps the
    /// coroutine single.
    /// </summary>
    private void IncTime() {
        if (gameEnded)
            return;
        if (gameFinished)
            return;
        
        passedTime += Time.deltaTime;

        if (TimeLeft >= 0)
            The.ui.SetTimer(TimeLeft);

        if (LostByTimeLimit() && gameStarted && !gameFinished)
            CheckLose();
    }

    /// <summary>
    /// Used only by the win coroutine. It advances whole seconds and clamps the display at zero.
    /// </summary>
    private void IncTimeWinCoroutine(float value) {
        passedTime += value;
        The.ui.SetTimer(Mathf.Max(TimeLeft, 0));
    }

    #endregion

    #region Chocolate Logic

    /// <summary>
    /// Registering again keeps the existing killed flag.
    /// </summary>
    public void RegisterChocolate(ItemKind kind) {
        if (chocolates.ContainsKey(kind))
            return;
        chocolates[kind] = false;
    }

    public void OnChocolateKilled(ItemKind kind) {
        if (!chocolates.ContainsKey(kind)) {
            Debug.LogError("Chocolate killed but not yet registered: " + kind);
            return;
        }
        chocolates[kind] = true;
    }

    /// <summary>
    /// A block uses up one turn and refreshes the button when it ends. Otherwise each kind spreads
    /// by at most one cell per turn, unless a piece of it was killed since the last turn. In that
    /// case it skips once and the flag resets. The keys are copied because the loop writes to the
    /// dictionary.
    /// </summary>
    private void ExpandChocolate() {
        if (chocolateBlockedForTurns > 0) {
            Debug.Log("Chocolate blocked for " + chocolateBlockedForTurns + " turns - not expanding");
            chocolateBlockedForTurns--;
            if (chocolateBlockedForTurns == 0) {
                BoosterButton.UpdateBoosterButton(SpellKind.Chocolate);
            }
            return;
        }
        foreach (var chocolate in new List<ItemKind>(chocolates.Keys)) {
            bool killed;
            if (chocolates.TryGetValue(chocolate, out killed)) {
                if (killed) {
                    chocolates[chocolate] = false;
                    continue;
                }
            }

            List<Chocolate> chocolateItems = new List<Chocolate>(); 

            Dictionary<Cell, int> toFill = new Dictionary<Cell, int>();
            foreach (var cell in cells) {
                if (cell.item == null || cell.item.kind != chocolate) {
                    continue;
                }
                chocolateItems.Add(cell.item as Chocolate);
            }

            foreach (var ch in chocolateItems) {
                foreach (var neighbour in Neighbours) {
                    var nb = ch.GetNeighbour(neighbour.x, neighbour.y);
                    if (nb == null) {
                        continue;
                    }
                    if (nb.kind != ItemKind.None) {
                        continue;
                    }
                    if (toFill.ContainsKey(nb.cell)) {
                        continue;
                    }
                    if (!ch.CanExpand()) {
                        continue;
                    }
                    // The first chocolate to claim a free neighbour sets the new piece's lives.
                    // Other claims on the same cell are ignored.
                    toFill.Add(nb.cell, ch.GetCloneLives());
                }
            }

            if (toFill.Count == 0)
                continue;

            // Walks the keys to reach the randomly chosen index. With three candidates and number
            // 1, the second key is killed and filled.
            int number = UnityEngine.Random.Range(0, toFill.Count);
            int count = 0;
            foreach (var target in toFill.Keys) {
                if (count++ == number) {
                    target.item.Kill();
                    target.FillChocolate(chocolate, toFill[target], CreationSource.User);
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// Bears are reset and evaluated, then handled in comparer order. Each takes a random empty
    /// neighbour, and the list is re-sorted when MoveTo returns true. A bear with no empty
    /// neighbour is marked trapped and its cell kept by ItemId. After all bears are done, combos
    /// are checked at those cells from the highest ItemId down.
    /// </summary>
    private void MoveBears() {
        List<Bear> bears = new List<Bear>();
        foreach (var cell in cells) {
            if (cell.item == null || !cell.item.IsBear()) {
                continue;
            }
            bears.Add(cell.item as Bear);
        }
        if (bears.Count == 0) {
            return;
        }

        foreach (var bear in bears) {
            bear.alreadyMoved = false;
        }

        foreach (var bear in bears) {
            bear.CalculateState();
        }

        bears.Sort(bearPriorityComparer);

        Dictionary<int, Cell> positionsForCheckCombo = new Dictionary<int, Cell>();
        while (true) {
            if (bears.Count == 0) {
                break;
            }
            
            Bear curr = bears[0];

            List<Cell> cellsToMove = new List<Cell>();
            foreach (var neighbour in curr.Neighbours()) {
                var nb = curr.GetNeighbour(neighbour.x, neighbour.y);
                if (nb == null) {
                    continue;
                }
                if (nb.kind == ItemKind.None) {
                    cellsToMove.Add(nb.cell);
                }
            }

            if (cellsToMove.Count == 0) {
                positionsForCheckCombo.Add(curr.ItemId, curr.cell);
                curr.OnTrapped();
                bears.Remove(curr);
                continue;
            }

            int number = UnityEngine.Random.Range(0, cellsToMove.Count);

            bears.Remove(curr);

            GameSounds.instance.PlayMovementSound(curr.kind);
            if (curr.MoveTo(cellsToMove[number])) {
                bears.Sort(bearPriorityComparer);
            }
        }

        var keysForSort = positionsForCheckCombo.Keys.ToList();
        keysForSort.Sort();
        keysForSort.Reverse();

        foreach (int i in keysForSort) {
            CheckCombo(positionsForCheckCombo[i]);
        }
    }

    #region Combo

    /// <summary>
    /// The clicked or placed cell keeps the merged item and the others fly into it. Every cell in
    /// the group notifies its neighbours with one shared combo id. Each loop pass reports one
    /// intermediate upgrade level to the targets, stepping down from the final kind's previous
    /// level until multicombo reaches 1. A chained result re-checks the same cell with its new
    /// kind.
    /// </summary>
    public void CheckCombo(Cell cell) {
        if (cell == null || cell.item == null) {
            Debug.LogError("null at combo");
            return;
        }
        ComboResult comboResult;
        var combo = GetCombo(cell, out comboResult);
        if (combo.Count < comboSize) {
            return;
        }
        int tempComboId = GenerateComboId();
        foreach (var comboCell in combo) {
            if (comboCell == cell) {
                comboCell.item.ComboTransform(comboResult, comboDuration);
            } else {
                comboCell.item.ComboFly(cell, comboDuration);
            }
            comboCell.NotifyNeighbours(tempComboId);
        }

        var itemKind = ItemKindHelper.GetDowngrade(comboResult.kind);
        while (comboResult.multicombo > 1) {
            ProcessWinTargetOnCreate(itemKind, cell.column, cell.row);
            itemKind = ItemKindHelper.GetDowngrade(itemKind);
            comboResult.multicombo--;
        }
        if (comboResult.super) {
            GameSounds.instance.PlaySound(GameSounds.SoundType.SuperCombo);
        } else {
            GameSounds.instance.PlaySound(GameSounds.SoundType.Combo);
        }
        if (comboResult.chainAllowed) {
            CheckCombo(cell);
        }
    }

    private int GenerateComboId() {
        return ++comboId;
    }

    /// <summary>
    /// Walks ItemKind values from Mansion down to just above None, so the first group the crystal
    /// completes uses the highest-valued kind. With check set, the result is only a preview, and
    /// the crystal's kind is left untouched.
    /// </summary>
    private List<Cell> GetCrystalCombo(Cell cell, out ComboResult result, bool check) {
        result = new ComboResult();
        result.chainAllowed = false;
        result.multicombo = 1;
        for (var kind = ItemKind.Mansion; kind > ItemKind.None; kind--) {
            var combo = new List<Cell>();
            if (CheckCombo(cell, kind, combo)) {
                // A group made only of crystals yields Grass, which is never super. Any real item
                // in it yields that kind's upgrade and turns this crystal into the matched kind.
                // The cell itself is the crystal being placed, even when a preview holds it empty.
                result.kind = ItemKind.Grass;
                foreach (var comboCell in combo) {
                    if (comboCell != cell && comboCell.item.kind != ItemKind.Crystal) {
                        result.kind = ItemKindHelper.GetUpgrade(kind);
                        break;
                    }
                }
                result.super = combo.Count >= superComboSize && ItemKindHelper.CanBeSuper(result.kind);
                if (!check && result.kind != ItemKind.Grass) {
                    cell.item.kind = ItemKindHelper.GetDowngrade(result.kind);
                }
                return combo;
            }
        }
        return emptyCombo;
    }

    /// <summary>
    /// An override kind makes this a read-only preview with no kind rewrites. Each pass collects a
    /// group of the current kind, and the centre then becomes its upgrade, so the next pass looks
    /// for the upgraded kind. Crystals used as members take the matched kind and are excluded from
    /// later passes. super reflects only the last matched group, and result.kind ends at the first
    /// kind that did not match.
    /// </summary>
    public List<Cell> GetCombo(Cell cell, out ComboResult result, ItemKind? overrideKind = null) {
        ItemKind processingKind = overrideKind != null ? overrideKind.Value : cell.item.kind;
        bool check = overrideKind != null;
        if (processingKind == ItemKind.Crystal) {
            return GetCrystalCombo(cell, out result, check);
        }
        var matchesSet = new HashSet<Cell>();
        result = new ComboResult();
        bool matched;
        var alreadyChecked = new List<Cell>();
        do {
            var matchesList = new List<Cell>();
            matched = CheckCombo(cell, processingKind, matchesList, alreadyChecked);
            if (matched) {
                foreach (var matchCell in matchesList) {
                    if (matchCell.item.kind == ItemKind.Crystal) {
                        if (!check) {
                            matchCell.item.kind = processingKind;
                        }
                        alreadyChecked.Add(matchCell);
                    }
                }
                result.multicombo++;
                matchesSet.UnionWith(matchesList);
                result.super = matchesList.Count >= superComboSize;
                processingKind = ItemKindHelper.GetUpgrade(processingKind);
            }
        } while (matched);
        result.kind = processingKind;
        return new List<Cell>(matchesSet);
    }

    /// <summary>
    /// Flood fill from current over orthogonal neighbours that Suits the kind, gathering cells into
    /// processed, current included. Kinds with no upgrade never merge. The recursive calls' return
    /// values are ignored because they only fill the list. The caller gets true when the group
    /// reaches comboSize.
    /// </summary>
    private bool CheckCombo(Cell current, ItemKind kind, List<Cell> processed, List<Cell> ignore = null) {
        if (kind == ItemKind.None || ItemKindHelper.GetUpgrade(kind) == ItemKind.None) {
            return false;
        }
        processed.Add(current);
        foreach (var neighbour in Neighbours) {
            var nb = current.GetNeighbour(neighbour.x, neighbour.y);
            if (nb == null || nb.item == null || processed.Contains(nb)) {
                continue;
            }
            if (ignore != null && ignore.Contains(nb)) {
                continue;
            }
            if (!nb.item.Suits(kind)) {
                continue;
            }
            CheckCombo(nb, kind, processed, ignore);
        }
        return processed.Count >= comboSize;
    }

    #endregion

    #region Helpers

    private void ShowHint(bool forceBest = false) {
    }

    #endregion

    /// <summary>
    /// Parents the new object under the board with the given local position and unit scale. Returns
    /// null, after logging, when there is no prefab or instantiation fails.
    /// </summary>
    public GameObject AddChild(GameObject prefab, Vector3 localPosition) {
        if (prefab == null) {
            Debug.LogError("Adding child failed! Prefab is null!");
            return null;
        }
        var go = Instantiate(prefab) as GameObject;
        if (go == null) {
            Debug.LogError("Adding child failed! Instantiate of " + prefab.name + " is null!");
            return null;
        }
        go.transform.parent = board;
        go.transform.localPosition = localPosition;
        go.transform.localScale = Vector3.one;
        return go;
    }

    /// <summary>
    /// x is the column and y the row. Anything outside the level's size gives null instead of an
    /// index error.
    /// </summary>
    public Cell GetCell(int x, int y) {
        if (x < 0 || x >= The.level.numberOfColumns || y < 0 || y >= The.level.numberOfRows) {
            return null;
        }
        return cells[y, x];
    }

    /// <summary>
    /// gameFinished alone guards this, so a second call does nothing. Campaign stats record zero
    /// stars along with the loss reason.
    /// </summary>
    public override void Lose(LostCondition lostCondition, Action onLoseAction = null) {
        if (gameFinished) {
            return;
        }
        gameFinished = true;

        GlobalLogic.UpdateTimesFailed(lostCondition);

        nextItem.Clear();
        GameSounds.instance.PlaySound(GameSounds.SoundType.GameLost);
        Debug.Log("LOSE : " + lostCondition);

        if (The.gameKind == GameKind.Campaign) {
            LevelStat.CollectLevelStat(The.level.IndexTotal, score, 0, lostCondition.ToString(), false, ProgressLogic.IsLevelCompleted(The.level), UsedBoostersCount(),
                startingRubies, Wealth.Get(WealthType.RUBIES) - startingRubies, Wealth.Get(WealthType.RUBIES));
        }

        canPopupsPauseGame = false;
        LiveLostPopup.ShowPopup(lostCondition, onLoseAction);
    }

    #region Helpers

    public static int UpdateLimit(LevelConfig levelConfig, int limit) {
        return limit;
    }

    /// <summary>
    /// The Super prefix is added only when the kind can be super, and then wraps the normal name.
    /// Jelly maps to Jelly3, Jelly2 to Jelly4, and every other kind uses its enum name.
    /// </summary>
    public static string GetSprite(ItemKind kind, bool super = false) {
        if (super && ItemKindHelper.CanBeSuper(kind)) {
            return "Super" + GetSprite(kind);
        }
        switch (kind) {
            case ItemKind.Jelly:
                return "Jelly3";
            case ItemKind.Jelly2:
                return "Jelly4";
        }
        return kind.ToString();
    }

    #endregion

    public override void UnpauseThis() {
        if (The.ui != null)
            The.ui.Unpause();
    }

    public override void PauseThis() {
        if (The.ui != null)
            The.ui.Pause();
    }

    public override bool CanPopupsPauseGame() {
        return canPopupsPauseGame;
    }

    /// <summary>
    /// Fields left unset stay zero, which the Neighbours table relies on.
    /// </summary>
    public struct XY {
        internal int x, y;
    }
}
