using UnityEngine;

public static class GuiBase
{
    public static float resizeKoef = 1f;

    public static void SpawnColoredText(Vector3 position, int value)
    {
        Debug.Log("+" + value);
    }

    /// <summary>
    /// True when the screen point lies over an active button (a square of its size).
    /// </summary>
    public static bool IsOnGuiElement(Vector3 position)
    {
        var point = Camera.main.ScreenPointToRay(position).origin;
        foreach (var button in Object.FindObjectsOfType<UIButton>())
        {
            var p = button.transform.position;
            var s = button.transform.lossyScale;
            if (System.Math.Abs(point.x - p.x) <= s.x / 2 && System.Math.Abs(point.y - p.y) <= s.y / 2)
                return true;
        }
        return false;
    }

    /// <summary>
    /// The GUI's scale against the 720-pixel-high screen it was laid out for.
    /// </summary>
    public static void UpdateResizeKoef()
    {
        resizeKoef = Camera.main.pixelHeight / 720f;
    }
}
