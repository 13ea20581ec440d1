/// <summary>
/// Stackable is false for AddTime and AddMoves and true otherwise; a shared static table maps Race
/// to MonsterKind.
/// </summary>
public static class EnumHelper
{
	public static DictionaryFixed<Race, MonsterKind> RaceMonsterKinds = new DictionaryFixed<Race, MonsterKind>();
	
	public static bool Stackable(this SpellKind spellKind)
	{
		switch(spellKind)
		{
			case SpellKind.AddTime:
			case SpellKind.AddMoves:
				return false;
			default:
				return true;
		}
	}
}
