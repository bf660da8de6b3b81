/*
 * Supplies the badge-spawn toast's show checks, each returning false to veto or null to pass. The
 * toast is eligible only when the badge system is unlocked, this test's cooldown has expired,
 * premium currency exceeds 8, and the badge spawn timer is absent or has more than 720 remaining.
 */
using System.Collections.Generic;

public class BonusTestBadgeSpawn : BonusTest
{
    public override List<ShowConditionalInfo> generate_show_conditionals()
    {
        return new List<ShowConditionalInfo>()
        {

			new ShowConditionalInfo("Badge System Available", "Module<BadgeManager>.Instance.IsLocked", () =>
			{
				if (MSingletonMonoBehaviour<BadgeManager>.Instance.IsLocked)
				{
					return false;
				}

				return null;
			}),
			new ShowConditionalInfo("Cooldown Expired", "IsCooldownExpired", () =>
			{
				if (!IsCooldownExpired)
				{
					return false;
				}

				return null;
			}),
			new ShowConditionalInfo("Has Specific Amount Of Cash", "Module<SavingPigManager>.Instance.IsFull", () =>
			{
				// A balance of exactly 8 vetoes; 9 or more passes.
				if (MSingletonMonoBehaviour<PlayerStats>.Instance.GetAmount(PlayerResourceType.PremiumCurrency) <= 8)
				{
					return false;
				}

				return null;
			}),
			new ShowConditionalInfo("Badge Spawn Timer Condition", "Module<SavingPigManager>.Instance.IsFull", () =>
			{
				if (MSingletonMonoBehaviour<BadgeManager>.Instance.BadgeSpawnTimer.SpawnTimer != null &&
					MSingletonMonoBehaviour<BadgeManager>.Instance.BadgeSpawnTimer.SpawnTimer.get_remaining_time() <= 720f)
				{
					return false;
				}

				return null;
			}),
			new ShowConditionalInfo("Badge Spawn AB Test", "DataManager.useBConfig", () => 
			{
				// Always returns null, so this entry never vetoes.
				return null;
			})
		 };
    }
}
