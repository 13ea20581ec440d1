/// <summary>
/// Monster kinds; no members are defined, leaving only the value 0.
/// </summary>
public enum MonsterKind
{
}
