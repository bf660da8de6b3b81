using UnityEngine;

public class OfferPackManager : Module<OfferPackManager>
{
    [SerializeField]
    private NormalPack skillPack;
    public static OfferPack SkillPack
    {
        get
        {
            return Instance.skillPack;
        }
    }

    [SerializeField]
    private RechargePack welcomePack;
    public static OfferPack WelcomePack
    {
        get
        {
            return Instance.welcomePack;
        }
    }

    [SerializeField]
    private OfferPack[] packs;

    protected override void AttemptToInitialize()
    {
        base.AttemptToInitialize();

        // Only packs listed in this array are initialized; the skill and welcome fields get no
        // Init call unless they also appear here.
        for (int i = 0; i < packs.Length; i++)
        {
            packs[i].Init();
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.U))
        {
            GUIManager.OfferPackDialog.Show(SkillPack);
        }
        else if (Input.GetKeyDown(KeyCode.I))
        {
            GUIManager.OfferPackDialog.Show(WelcomePack);
        }
    }
}
