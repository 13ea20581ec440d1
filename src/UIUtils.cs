using System;
using System.Collections;
using UnityEngine;

public static class UIUtils
{
    public static float GetCameraHeight()
    {
        return Camera.main.orthographicSize * 2;
    }

    public static float GetCameraWidth()
    {
        return GetCameraHeight() * Camera.main.pixelWidth / Camera.main.pixelHeight;
    }

    /// <summary>
    /// Runs the action after the given game time, on the level's game logic.
    /// </summary>
    public static void SetTimeout(Action action, int milliseconds, string name)
    {
        The.gameLogic.StartCoroutine(Timeout(action, milliseconds));
    }

    private static IEnumerator Timeout(Action action, int milliseconds)
    {
        yield return new WaitForSeconds(milliseconds / 1000f);
        action();
    }
}
