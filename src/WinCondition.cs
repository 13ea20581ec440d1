/// <summary>
/// Goal kinds with implicit values, so None is zero and reordering renumbers the rest.
/// </summary>
public enum WinCondition
{
    None,
    Scores,
    BuildTargetItems,
    DestroyTargetItemsSomewhere,
    BuildTargetItemsSomewhere,
    DestroyAllJelly,
    DestroyTargetItems,
    DestroyAllChocolate,
    DestroyAllOoze,
}
