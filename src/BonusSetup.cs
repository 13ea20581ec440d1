/*
 * Serves bonus definitions from a static table built once, the first time the class is used. The
 * table holds a VIP ruby bonus, a chained bonus with seven rewards and a one-time registration
 * bonus, each keyed by its BonusKind.
 */
using System.Collections.Generic;

public class BonusSetup : BonusSetupAbstract
{
	static Dictionary<BonusKind, Bonus> bonuses;
	
	static BonusSetup()
	{
		bonuses = new Dictionary<BonusKind, Bonus>()
		{
			{BonusKind.VipBonusRubies, new VipBonus("vipBonusRubies", new Reward(RewardType.RUBIES, 100))},
			{BonusKind.ChainedBonus, new ChainedBonus("chainedBonus", new List<Reward>{
				new Reward(RewardType.BOOSTER, 1, SpellKind.Crystal),
				new Reward(RewardType.BOOSTER, 1, SpellKind.Removal),
				new Reward(RewardType.BOOSTER, 1, SpellKind.Chocolate),
				new Reward(RewardType.RUBIES, 5),
				new Reward(RewardType.BOOSTER, 2, SpellKind.Crystal),
				new Reward(RewardType.BOOSTER, 2, SpellKind.Removal),
				new Reward(RewardType.RUBIES, 10)
			}, 7)},
			{BonusKind.RegistrationBonus, new OneTimeBonus("registrationBonus", new Reward(RewardType.RUBIES, 10))}
		};
	}
	
	
	public override Bonus GetBonus(BonusKind bonusKind)
	{
		// The Dictionary indexer throws KeyNotFoundException for a kind with no entry.
		return bonuses[bonusKind];
	}
}
