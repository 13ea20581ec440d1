/// <summary>
/// What a combo makes: the kind, whether it is super, whether the result may chain, and how many
/// merge levels it spans.
/// </summary>
public struct ComboResult
{
    public ItemKind kind;
    public bool super;
    public bool chainAllowed;
    public int multicombo;
}
