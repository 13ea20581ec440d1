/// <summary>
/// Level difficulty categories; None is the single one defined.
/// </summary>
public enum LevelDifficultyCategory
{
    None,
}
