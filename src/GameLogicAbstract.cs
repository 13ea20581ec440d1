using System;
using UnityEngine;

/// <summary>
/// The state of a level in play that the game's parts share: limits, moves, time, score and the
/// pause. Awake registers the game logic as The.gameLogic.
/// </summary>
public abstract class GameLogicAbstract : MonoBehaviour
{
    public int MoveLimit;
    public int moves;
    public float TimeLimit;
    public float passedTime;
    public int score;

    public bool gameStarted;
    public bool gameEnded;
    public bool gameFinished;

    public LevelConfigAbstract DevLevel;
    public int startingRubies;

    private int usedBoosters;

    public bool Paused { get; private set; }

    public bool cheats
    {
        get { return GlobalSetup.cheats; }
    }

    /// <summary>
    /// Whole seconds left, rounded up: 2.1 seconds left gives 3.
    /// </summary>
    public int TimeLeft
    {
        get { return (int)Math.Ceiling(TimeLimit - passedTime); }
    }

    public virtual void Awake()
    {
        The.gameLogic = (GameLogic)this;
        startingRubies = Wealth.Get(WealthType.RUBIES);
    }

    public virtual void Win()
    {
    }

    public void Pause()
    {
        Paused = true;
        Time.timeScale = 0;
        PauseThis();
    }

    public void Unpause()
    {
        Paused = false;
        Time.timeScale = GlobalSetup.GetTimeScale();
        UnpauseThis();
    }

    public void OnBoosterUsed(SpellKind spellKind)
    {
        usedBoosters++;
    }

    public int UsedBoostersCount()
    {
        return usedBoosters;
    }

    public abstract void CastBooster(SpellKind spellKind);
    public abstract bool IsSpellAvailable(SpellKind spell);
    public abstract void Lose(LostCondition lostCondition, Action onLoseAction = null);
    public abstract void PauseThis();
    public abstract void UnpauseThis();
    public abstract bool CanPopupsPauseGame();
}
