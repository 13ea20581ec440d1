/// <summary>
/// Declares no members, so Race has no named values.
/// </summary>
public enum Race
{
}
