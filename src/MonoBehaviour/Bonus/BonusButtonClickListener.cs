using UnityEngine;

// On a slide-in bonus button that offers a screen rather than a premium item: opens that screen when clicked.
public class BonusButtonClickListener : MonoBehaviour
{
    public BonusTestType type;

    [SerializeField]
    private UIButton button;

    private void Start()
    {
        EventDelegate.Add(button.onClick, OnButtonClick);
    }

    private void OnButtonClick()
    {
        switch (type)
        {
            case BonusTestType.FreeCoins_Shop:
                GUIManager.ShopDialog.Show(ShopDataType.Free);
                break;
            case BonusTestType.Piggy_Bank:
                GUIManager.PiggyBankDialog.Show();
                break;
            case BonusTestType.BadgeSpawn:
                GUIManager.BadgePurchaseConfirmDialog.Show();
                break;
            case BonusTestType.SpecialOffer:
                GUIManager.OfferPackDialog.Show(OfferPackManager.SkillPack);
                break;
            case BonusTestType.WelcomePack:
                GUIManager.OfferPackDialog.Show(OfferPackManager.WelcomePack);
                break;
        }

        GetComponent<BonusItemSlideInButton>().hide_immediate();
    }
}
