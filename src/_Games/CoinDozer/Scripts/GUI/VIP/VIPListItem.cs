/*
 * Fills the benefit panel for one VIP tier. It sets the heading and icon, then writes the daily
 * bonus into the template row itself. It then clones the template under the grid for the fixed
 * benefits and the piggy-bank rows, and lets the grid lay them out.
 */
using UnityEngine;

public class VIPListItem : MonoBehaviour 
{
    [SerializeField]
    private UILabel label_name;
    [SerializeField]
    private Transform vipItem;
    [SerializeField]
    private UISprite sprite_icon;
    [SerializeField]
    private UIGrid grid;
    [SerializeField]
    private VIPContent vipContentTemplate;

    private const string Name_DailyBonus = "Regular Coins Reward";
    private const string Name_PiggyBank = "${0} Piggy Bank";
    private const string Name_CoinPackages = "Coin Package";
    private const string Name_UpgradeReward = "Upgrade Reward";
    private const string Name_DailyQuest = "Daily Dash";
    private const string Name_WheelBonus = "Wheel Bonus";
    private const string Name_BonusCoin = "Jackpot Coin";
    private const string Name_MegaPushCoin = "Mega Push Coin";
    private const string Name_SpeedExpress = "Speed Express";

    /// <summary>
    /// Each call instantiates new rows under the grid and removes none, so calling it again on the
    /// same item adds a second set of rows.
    /// </summary>
    public void SetDisplay( VIPData vipData )
    {
        label_name.text = vipData.name + " Benefits";
        // The label is pinned at x = 40 and the icon holder is placed half the label width plus 40
        // to its left. For example, a 200-wide label puts the holder at 40 - 100 - 40 = -100; the
        // width is halved with integer division.
        label_name.transform.localPosition = new Vector3( 40, label_name.transform.localPosition.y, label_name.transform.localPosition.z );
        vipItem.localPosition = new Vector3( label_name.transform.localPosition.x - label_name.width / 2 - 40, vipItem.transform.localPosition.y, vipItem.transform.localPosition.z );
        sprite_icon.spriteName = vipData.icon;
        // The template row itself shows the daily bonus. Clones below copy it and then overwrite
        // its text with their own benefit.
        vipContentTemplate.SetDisplay( Name_DailyBonus, vipData.daily_bonus + " Coins", false );
        VIPContent vipContent = Instantiate( vipContentTemplate ) as VIPContent;
        vipContent.SetDisplay(Name_CoinPackages, vipData.coin_packages_text, true);
        vipContent.transform.parent = grid.transform;
        vipContent.transform.localScale = Vector3.one;
        VIPContent vipContent2 = Instantiate(vipContentTemplate) as VIPContent;
        vipContent2.SetDisplay(Name_UpgradeReward, vipData.upgrade_reward.ToString(), false);
        vipContent2.transform.parent = grid.transform;
        vipContent2.transform.localScale = Vector3.one;
        VIPContent vipContent3 = Instantiate(vipContentTemplate) as VIPContent;
        vipContent3.SetDisplay(Name_DailyQuest, vipData.daily_quest.ToString(), true);
        vipContent3.transform.parent = grid.transform;
        vipContent3.transform.localScale = Vector3.one;
        VIPContent vipContent4 = Instantiate(vipContentTemplate) as VIPContent;
        vipContent4.SetDisplay(Name_BonusCoin, vipData.bonus_coin_text, false);
        vipContent4.transform.parent = grid.transform;
        vipContent4.transform.localScale = Vector3.one;
        VIPContent vipContent5 = Instantiate(vipContentTemplate) as VIPContent;
        vipContent5.SetDisplay(Name_MegaPushCoin, vipData.megapush_coin_text, true);
        vipContent5.transform.parent = grid.transform;
        vipContent5.transform.localScale = Vector3.one;
        // The six fixed rows pass false, true, false, true, false, true, so the flag starts at
        // false to keep alternating through the piggy-bank and padding rows.
        bool isOdd = false;
        // Adds one free row per unlocked piggy bank, priced from the matching entry of
        // DataManager.pigDataList, so that list needs at least piggy_bank entries.
        for (int i = 0; i < vipData.piggy_bank; i++)
        {
            VIPContent vipContent6 = Instantiate(vipContentTemplate) as VIPContent;
            vipContent6.SetDisplay(string.Format(Name_PiggyBank, DataManager.pigDataList[i].dollor_price), "Free", isOdd);
            vipContent6.transform.parent = grid.transform;
            vipContent6.transform.localScale = Vector3.one;
            isOdd = !isOdd;
        }
        // Blank rows pad the piggy-bank section to three. With piggy_bank = 1 this adds two, and
        // with three or more it adds none.
        for (int i = 3 - vipData.piggy_bank; i > 0; i--)
        {
            VIPContent vipContent7 = Instantiate(vipContentTemplate) as VIPContent;
            vipContent7.SetDisplay(string.Empty, string.Empty, isOdd);
            vipContent7.transform.parent = grid.transform;
            vipContent7.transform.localScale = Vector3.one;
            isOdd = !isOdd;
        }
        // Runs once, after every row has been parented, so the layout covers all of them.
        grid.Reposition();
    }
}
