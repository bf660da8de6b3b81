/*
 * A real-money pack: it starts platform billing and grants rewards when the platform reports
 * success for its own purchase ID.
 */
using UnityEngine;

public class RechargePack : OfferPack
{
    [SerializeField]
    private string purchaseID;

    public override void Init()
    {
        base.Init();
        // Each initialized pack registers its own listener, so Init must run once per pack.
        Platform.Instance.RegisterOnPurchaseListener(OnPurchaseSuccessListener);
    }

    public override void LaunchPurchase()
    {
        if (!Platform.CheckNetworkAccess())
        {
            ToastHelper.Instance.ShowToast("6");
            return;
        }
        base.LaunchPurchase();
        Platform.Billing(purchaseID);
        if (Application.isEditor || AppMain.Instance.testMode)
        {
            // In the editor or test mode, success is reported at once.
            Platform.Instance.OnPurchaseSuccess(purchaseID);
        }
    }

    void OnPurchaseSuccessListener(string skuID)
    {
        // All registered packs hear every purchase, so this check keeps rewards to the matching
        // SKU.
        if (skuID == purchaseID)
        {
            GiveReward();
        }
    }
}
