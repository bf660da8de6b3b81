/*
 * Supplies the coin-shower video toast's show checks, each returning false to veto or null to
 * pass. They require network access, a cached incentive video, an expired cooldown, an available
 * SkillToast placement, and at least one special item inside the serialized item colliders.
 */
using System.Collections.Generic;
using UnityEngine;

public class BonusTestCoinShowerVideo : BonusTest
{
    [SerializeField]
    protected ItemCollisionTracker[] m_item_colliders;
    public override List<ShowConditionalInfo> generate_show_conditionals()
    {
        return new List<ShowConditionalInfo>()
        {
            new ShowConditionalInfo("Has Internet", "NetworkStateManager.isConnected", () =>
            {
                if(!Platform.CheckNetworkAccess())
                {
                    return false;
                }
                return null;
            }),
            new ShowConditionalInfo("Video Cached", "IncentiveManager.Instance.IsCachedVideoAvailable", () =>
            {
                if (!MSingletonMonoBehaviour<IncentiveManager>.Instance.IsCachedVideoAvailable)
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
            new ShowConditionalInfo("Toast Placement Available", "IncentivizedInfo.Instance.placement_available(IncentVideoPlacement.Toast)", () =>
            {
                if(!MSingletonMonoBehaviour<IncentivizedInfo>.Instance.placement_available(IncentVideoPlacement.SkillToast))
                {
                    return false;
                }

                return null;
            }),
            new ShowConditionalInfo("Special Item Near Plow", "Any Prize/Puzzle/NonBasicCoin within collider near the plow", () =>
            {

                // Scans every tracker's Items for a Puzzle, a Prize, or a Coin whose GroupId is
                // not Basic. A match ends that tracker's inner loop, and since the flag stays set,
                // the result is the same whatever the remaining trackers hold.
                bool found_something = false;
                int item_collider_count = m_item_colliders.Length;
                for (int i = 0; i < item_collider_count; ++i)
                { 
                    int item_count = m_item_colliders[i].Items.Count;
                    for (int j = 0; j < item_count; ++j)
                    {
                        ItemCollectable item = m_item_colliders[i].Items[j];
                        if (item.SystemId == "Puzzle" || item.SystemId == "Prize" || (item.SystemId == "Coin" && item.GroupId != "Basic"))
                        {
                            found_something = true;
                            break;
                        }
                        if (found_something)
                        {
                            break;
                        }
                    }
                }

                // Finding no qualifying item vetoes. Otherwise null leaves the decision to
                // conditions_are_met, which passes once every check has returned null.
                if(!found_something)
                {
                    return false;
                }

                return null;
            })
        };
    }
}
