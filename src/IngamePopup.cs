using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A popup over the level: an object named after it, showing its text. While it is up the game is
/// paused, when the game allows it, and the board takes no input; a popup that does not block
/// leaves both. Its buttons are its methods; Close closes it and calls back.
/// </summary>
public class IngamePopup : MonoBehaviour
{
    private static readonly List<IngamePopup> shown = new List<IngamePopup>();

    public string text;
    protected Action onClose;
    private bool pausedGame;

    protected virtual bool Blocks
    {
        get { return true; }
    }

    public static bool PopupsShown()
    {
        return shown.Count > 0;
    }

    protected static T Show<T>(string text, Action onClose) where T : IngamePopup
    {
        var popup = new GameObject(typeof(T).Name).AddComponent<T>();
        popup.text = text;
        popup.onClose = onClose;
        Debug.Log(typeof(T).Name + ": " + text);
        if (!popup.Blocks)
            return popup;
        shown.Add(popup);
        var game = The.gameLogic;
        if (game != null && game.CanPopupsPauseGame() && !game.Paused)
        {
            game.Pause();
            popup.pausedGame = true;
        }
        return popup;
    }

    protected void Hide()
    {
        shown.Remove(this);
        if (pausedGame && The.gameLogic != null)
            The.gameLogic.Unpause();
        pausedGame = false;
        Destroy(gameObject);
    }

    public void Close()
    {
        Hide();
        if (onClose != null)
            onClose();
    }

    void OnDestroy()
    {
        shown.Remove(this);
    }
}
