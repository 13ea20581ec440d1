/// <summary>
/// Fills the AvailableSpells table when constructed, keyed first by campaign and then by spell
/// kind, with the same five spells listed for both campaigns.
/// </summary>
public class SpellSetup : SpellSetupAbstract
{
	public SpellSetup()
	{
		// Each spell maps to 0 in Campaign.None and 1 in FirstCampaign.
		AvailableSpells = new DictionaryFixed<Campaign, DictionaryFixed<SpellKind, int>>
		{
			{
				Campaign.None, new DictionaryFixed<SpellKind, int>
				{
					{SpellKind.AddMoves, 0},
					{SpellKind.AddTime, 0},
					{SpellKind.Crystal, 0},
					{SpellKind.Removal, 0},
					{SpellKind.Chocolate, 0},
				}
			},
			{
				Campaign.FirstCampaign, new DictionaryFixed<SpellKind, int>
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
