/// <summary>
/// IsDestroy is true for the five destroy-type win conditions (all jelly, chocolate, ooze, both
/// target-item variants), false otherwise.
/// </summary>
public static class WinConditionHelper
{
	public static bool IsDestroy(this WinCondition winCondition)
	{
		switch(winCondition)
		{
			case WinCondition.DestroyAllJelly:
			case WinCondition.DestroyTargetItems:
			case WinCondition.DestroyTargetItemsSomewhere:
			case WinCondition.DestroyAllChocolate:
			case WinCondition.DestroyAllOoze:
				return true;
			default:
				return false;
		}
	}
}
