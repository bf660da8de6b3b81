/*
 * Premium item keyed by a fixed identifier, whose price is read from an A/B variable.
 */
using UnityEngine;

public class ImpulseSpawnPremiumItem : PremiumItem
{
	public const string IDENTIFIER = "ImpulseSpawnPuzzle";

	public override int PremiumCurrencyBaseCost { get { return ABVariables.PREMIUM_CURRENCY_COST_IMPULSE_SPAWN.Value; } }
	static public ItemCollectable ItemToSpawn { get { return null; } }

	public override void apply_effects()
	{
	}
}
