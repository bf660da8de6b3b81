/*
 * Slides out a chest button offering a claimable quest or dash-point chest. ShowAvailableChest
 * picks the chest. It takes either the first claimable one (quests before dash point) or a given
 * quest or dash stage, records its kind, and shows a copy of its model at chestLocation with a
 * slide-out tween and an auto-hide timer. A click goes to the claim handler for that kind. A
 * matching claim event, newly generated random quests, or the timer while primary currency exceeds
 * 5 hide it again. Initialize hooks these events, and primary currency falling to 5 or below
 * triggers an offer.
 */
using UnityEngine;
using DG.Tweening;

public class GUIDailyQuestButton : MonoBehaviour {

    [SerializeField]
    GameObject claimableFX;

    [SerializeField]
    Transform   chestLocation;

    [SerializeField]
    float       chestDiaplayDuration = 10.0F;

    [SerializeField]
    UIButton button_Chest;

    [SerializeField]
    GameObject chestButtonObject;

    [SerializeField]
    UISprite    sprite_ChestBackground;

    public bool IsShowingChestEntry { get; private set; }

    Chest chest;
    ChestDisplay chestDisplay;

    QuestBase currentQuest;
    /// <summary>
    /// Chooses which claim handler OnChestButtonClick calls; it starts as Quest.
    /// </summary>
    DummyChestType chestType = DummyChestType.Quest;

    public void Initialize()
    {
        PlayerStats.on_player_resource_changed_event += on_player_resource_changed_listener;

        QuestBase.OnClaimButtonClickEvent += OnCliamClickListener;
        DashPointItem.OnClaimButtonClickEvent += OnCliamClickListener;

        DailyQuestManager.OnGenerateRandomQuestEvent += HideChest;
    }

    public void ShowAvailableChest(bool random = true, QuestBase specificQuest = null, bool firstStageDash = false)
    {
        // Only one offer at a time, and none while the chest reward dialog is open.
        if (IsShowingChestEntry || GUIManager.ChestRewardDialog.gameObject.activeInHierarchy)
        {
            return;
        }

        if (random)
        {
            currentQuest = MSingletonMonoBehaviour<DailyQuestManager>.Instance.GetClaimableQuest();
            if (currentQuest != null)
            {
                // Advance quests offer ChestAdvance, and other quests offer ChestNormal.
                chest = currentQuest.IsAdvanceQuest ? currentQuest.ChestAdvance : currentQuest.ChestNormal;
                chestType = DummyChestType.Quest;
                ActivateChestButton();
            }
            else
            {
                bool isEndStage = false;
                chest = GUIManager.DailyQuestPage.DashPointItem.GetClaimableChest(out isEndStage);
                if (chest != null)
                {
                    // When the dash point item reports its end stage, the kind is DashFirst, which
                    // routes clicks to the first-stage handler.
                    chestType = isEndStage ? DummyChestType.DashFirst : DummyChestType.DashSecond;
                    ActivateChestButton();
                }
            }
        }
        else
        {
            if (specificQuest != null)
            {
                currentQuest = specificQuest;
                chest = currentQuest.IsAdvanceQuest ? currentQuest.ChestAdvance : currentQuest.ChestNormal;
                chestType = DummyChestType.Quest;
                ActivateChestButton();
            }
            else
            {
                bool isEndStage = firstStageDash;
                // firstStageDash selects ChestMid with DashFirst; otherwise it selects ChestEnd
                // with DashSecond.
                chest = firstStageDash ? GUIManager.DailyQuestPage.DashPointItem.ChestMid : GUIManager.DailyQuestPage.DashPointItem.ChestEnd;

                if (chest != null)
                {
                    chestType = isEndStage ? DummyChestType.DashFirst : DummyChestType.DashSecond;
                    ActivateChestButton();
                }
            }

        }
    }

    void ActivateChestButton()
    {
        {
            button_Chest.enabled = true;
            claimableFX.SetActive(true);
            chestButtonObject.SetActive(true);

            GenerateDisplayChest();
        }
    }

    void GenerateDisplayChest()
    {
        // Only a copy of the chest model is shown, so the source chest object stays in place; the
        // copy is what gets destroyed later.
        GameObject chest_model = Instantiate(chest.ChestObject.gameObject) as GameObject;
        chest_model.SetActive(true);

        chest_model.transform.SetParent(chestLocation);
        GameHelperCD.reset_locals( chest_model.transform);

        // Removes a copy left by an earlier offer, for example one whose hide tween had not
        // finished.
        if (chestDisplay != null)
        {
            Destroy(chestDisplay.gameObject);
        }

        chestDisplay = chest_model.GetComponent<ChestDisplay>();
        chestDisplay.SetChestState(ChestState.NormalClose);
        chestDisplay.PlayCompleteChestAnimation();

        // Clearing first keeps exactly one click handler across repeated offers.
        button_Chest.onClick.Clear();
        EventDelegate.Add(button_Chest.onClick, OnChestButtonClick);

        IsShowingChestEntry = true;

        // After chestDiaplayDuration seconds (10 by default), DelayHide decides whether to close
        // the offer.
        AK.Timer.Register(chestDiaplayDuration, DelayHide);

        // The button slides to x 93 and the background widens to 160 over 0.3 s; HideChest
        // reverses this to -7 and 0.
        button_Chest.transform.DOLocalMoveX(93f, 0.3F);
        DOTween.To(() => sprite_ChestBackground.width, x => sprite_ChestBackground.width = x, 160, 0.3f);

        MSingletonNormal<FlurryAnalysis>.Instance.LogEventButtonEvent("PushEvent_QuestPush_Ready");
    }

    private void DelayHide()
    {
        // At 5 or less currency the offer stays open, and the timer is not re-armed, so only a
        // claim or new random quests will close it.
        if ( SavedDataManager.playerCoreData.primaryCurrencyAmount > 5)
        {
            HideChest();
        }
    }

    public void HideChest()
    {
        if (!IsShowingChestEntry)
        {
            return;
        }

        IsShowingChestEntry = false;
        button_Chest.enabled = false;
        claimableFX.SetActive(false);
        // Clearing the chest stops later claim events from matching this offer.
        chest = null;

        // SetUpdate(true) makes the slide-in ignore Time.timeScale, so it finishes even while the
        // game is paused.
        button_Chest.transform.DOLocalMoveX(-7f, 0.3f).OnComplete(() =>
        {
            // If a new offer started during the 0.3 s slide-in, this completion leaves the new
            // display alone.
            if (IsShowingChestEntry)
            {
                return;
            }

            if (chestDisplay != null)
            {
                Destroy(chestDisplay.gameObject);
            }

            chestButtonObject.gameObject.SetActive(false);
        }).SetUpdate(true);

        DOTween.To(() => sprite_ChestBackground.width, x => sprite_ChestBackground.width = x, 0, 0.3f);
    }

    void OnCliamClickListener(string chestID)
    {
        // Only a claim of the chest being offered closes the button.
        if (chest == null || chestID != chest.Identifier)
        {
            return;
        }

        HideChest();
    }

    public void on_player_resource_changed_listener(PlayerResourceType resource_type, int delta, PlayerResourceChangeType change_type)
    {
        if (resource_type != PlayerResourceType.PrimaryCurrency)
        {
            return;
        }

        // Offers are made only when primary currency is 5 or less; while it stays low, each change
        // to it retries.
        if (SavedDataManager.playerCoreData.primaryCurrencyAmount > 5)
        {
            return;
        }

        ShowAvailableChest();
    }

    enum DummyChestType
    {
        Quest,
        DashFirst,
        DashSecond,
    }
    void OnChestButtonClick()
    {
        switch (chestType)
        {
            case DummyChestType.Quest:
                // currentQuest is the quest recorded when the offer was made with the Quest kind.
                currentQuest.OnClaimRewardButtonClik();
                break;
            case DummyChestType.DashFirst:
                GUIManager.DailyQuestPage.DashPointItem.OnChestButtonFirstStageClick();
                break;
            case DummyChestType.DashSecond:
                GUIManager.DailyQuestPage.DashPointItem.OnChestButtonSecondStageClick();
                break;
            default:
                break;
        }
        MSingletonNormal<FlurryAnalysis>.Instance.LogEventButtonEvent("PushEvent_QuestPush_Click");
    }

    public void OnActivate()
    {
        if (chestDisplay != null)
        {
            // OnDeactivate moves the same copy back to layer 17.
            GameHelper.ChangeChildLayer(chestDisplay.transform, 18);
        }
    }

    public void OnDeactivate()
    {
        if (chestDisplay != null)
        {
            GameHelper.ChangeChildLayer(chestDisplay.transform, 17);
        }
    }
}
