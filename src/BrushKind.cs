/// <summary>
/// What the editor's current palette brush does to a cell.
/// </summary>
public enum BrushKind
{
    Item,
    Available,
    Candy,
    Clear,
}
