/// <summary>
/// Brush colour choices: none, or a random one.
/// </summary>
public enum ColorKind
{
    None,
    Random,
}
