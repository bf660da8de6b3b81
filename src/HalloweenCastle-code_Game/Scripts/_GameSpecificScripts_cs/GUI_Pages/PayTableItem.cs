using UnityEngine;

// One row of the slot machine pay table: the three symbols of a result and its reward.
public class PayTableItem : MonoBehaviour
{
    [SerializeField]
    private UISprite sprite_Symbol1;
    [SerializeField]
    private UISprite sprite_Symbol2;
    [SerializeField]
    private UISprite sprite_Symbol3;
    [SerializeField]
    private UISprite sprite_Rare;
    [SerializeField]
    private UISprite sprite_Reward;
    [SerializeField]
    private UILabel label_Reward;
    [SerializeField]
    private GameObject go_Divider;

    public void Initialize(SlotResultData data, bool showDivider)
    {
        sprite_Symbol1.spriteName = data.SymbolsIcons[0];
        sprite_Symbol2.spriteName = data.SymbolsIcons[1];
        sprite_Symbol3.spriteName = data.SymbolsIcons[2];

        sprite_Rare.gameObject.SetActive(data.RareIcon != null);
        if (data.RareIcon != null)
        {
            sprite_Rare.spriteName = data.RareIcon;
        }

        sprite_Reward.spriteName = data.RewardIcon;
        label_Reward.text = data.reward_value.ToString();

        go_Divider.SetActive(showDivider);
    }
}
