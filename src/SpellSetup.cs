public class SpellSetup : SpellSetupAbstract
{
	public SpellSetup()
	{
		// Campaigns are keyed by cast integers. Each spell maps to 0 in campaign 0 and 1 in
		// campaign 1.
		AvailableSpells = new DictionaryFixed<Campaign, DictionaryFixed<SpellKind, int>>
		{
			{
				(Campaign)0, new DictionaryFixed<SpellKind, int>
				{
					{SpellKind.AddMoves, 0},
					{SpellKind.AddTime, 0},
					{SpellKind.Crystal, 0},
					{SpellKind.Removal, 0},
					{SpellKind.Chocolate, 0},
				}
			},
			{
				(Campaign)1, new DictionaryFixed<SpellKind, int>
				{
					{SpellKind.AddMoves, 1},
					{SpellKind.AddTime, 1},
					{SpellKind.Crystal, 1},
					{SpellKind.Removal, 1},
					{SpellKind.Chocolate, 1},
				}
			},
		};
	}
}
