using UnityEngine;

/// <summary>
/// The item waiting to be placed. It rests at its home slot beside the board (where it stands when
/// the scene starts) and moves over a cell to preview a placement.
/// </summary>
public class NextItem : MonoBehaviour
{
    public Vector3 position;

    private ItemKind kind = ItemKind.None;
    private Vector3 home;
    public bool selected;

    void Awake()
    {
        home = position = transform.localPosition;
    }

    public bool HasItem()
    {
        return kind != ItemKind.None;
    }

    public ItemKind GetKind()
    {
        return kind;
    }

    public void SetItem(ItemKind kind)
    {
        this.kind = kind;
        name = "NextItem " + GameLogic.GetSprite(kind);
    }

    public void Clear()
    {
        kind = ItemKind.None;
        name = "NextItem";
        Unselect(true);
    }

    public void Select()
    {
        selected = true;
    }

    public void Unselect(bool offBoard)
    {
        selected = false;
        if (offBoard)
            transform.localPosition = position = home;
    }

    /// <summary>
    /// Puts the item over a cell; with savePos that cell's place becomes its position.
    /// </summary>
    public void Move(Cell pos, bool savePos = true, bool tween = false, Vector3? offset = null)
    {
        transform.localPosition = pos.position + (offset ?? Vector3.zero);
        if (savePos)
            position = pos.position;
    }
}
