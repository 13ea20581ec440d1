/// <summary>
/// A player's saved progress.
/// </summary>
public abstract class ProgressAbstract
{
}
