/// <summary>
/// What caused an item to be created on the board.
/// </summary>
public enum CreationSource
{
    User,
    Initial,
    Combo,
    Animation,
}
