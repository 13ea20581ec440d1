using UnityEngine;

/// <summary>
/// The mark on the cell where the waiting item would go.
/// </summary>
public class PreplantHighlight : MonoBehaviour
{
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void ShowAt(Vector3 pos)
    {
        transform.localPosition = pos;
        gameObject.SetActive(true);
    }
}
