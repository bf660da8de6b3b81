/*
 * Routes coin lifecycle calls for items whose SystemId is "Coin": creation through the current
 * machine, collection, guttering and discarding. Collection and guttering run Active activators,
 * raise static events and, unless a guttered special is redeemed, end in remove_coin. remove_coin
 * returns the object to Coin's pool and hands it to ItemStorage.destroy_item. When a coin that is
 * not Basic is removed, the field is rescanned, and the machine spawns a special if none are left.
 */
using UnityEngine;
using System;

public class CoinManager : Module<CoinManager> {
    public const string ITEM_SYSTEM_IDENTIFIER = "Coin";
    private const int BONUS_COINS_ON_SPECIAL_DELETE_THRESHOLD = 0;

    public static event Action<Coin, int, bool> on_coin_collected_event = null;
    public static event Action<Coin> on_coin_guttered_event = null;


    public void Init() {
    }

    /// <summary>
    /// Returns null when no machine is current.
    /// </summary>
    public ItemCollectable create_item(string group_id, string item_id, bool display_only = false) {
        if (!MachineManager.HasCurrentMachine) {
            return null;
        }

        return MachineManager.CurrentMachine.CreateItem(group_id, item_id, display_only);
    }

    public void collect_item(ItemCollectable item) {
        if (item == null) { return; }
        if (item.SystemId != ITEM_SYSTEM_IDENTIFIER) { return; }

        Coin coin_script = item.GetComponent<Coin>();
        if (coin_script != null) {
            process_coin_collected(coin_script);
        }        

		// Shows a popup with "+" and the coin's RewardCoinCount, 1.5 units above the item and
		// converted to a GUI position; the popup is created after the coin has gone through
		// remove_coin.
		GUIManager.PopupNumberManager.CreateNewPopup( GUIManager.Instance.WordToNGUIPosition(item.transform.position+Vector3.up*1.5f), "+"+coin_script.ItemData.RewardCoinCount, new Color(0,0.99f,0.255f), 0.0f );
    }
    
    public void gutter_item(ItemCollectable item) {
        if (item == null) { return; }
        if (item.SystemId != ITEM_SYSTEM_IDENTIFIER) { return; }
        
        Coin coin_script = item.GetComponent<Coin>();

		// Only items with DataID "1005" feed the piggy bank, and this happens before the coin is
		// processed and removed.
		if(item.DataID == "1005")
			PiggyBankManager.Instance.AddCoinToSavingPig(coin_script.ItemData.RewardCoinCount);

        if( coin_script != null ) {
            process_guttered_coin(coin_script);
        }
    }

    public void discard_item(ItemCollectable item) {
        if (item == null) { return; }
        if (item.SystemId != ITEM_SYSTEM_IDENTIFIER) { return; }

        Coin coin_script = item.GetComponent<Coin>();
        if (coin_script != null) {
            remove_coin(coin_script.gameObject);
        }
    }

    public void delist_item(ItemCollectable item) {
        if (item == null) { return; }
        if (item.SystemId != ITEM_SYSTEM_IDENTIFIER) { return; }
    }

    private void process_coin_collected(Coin coin, bool rescued_from_gutter = false) {
        if (coin == null) {
            return;
        }

        // The balance is sampled before the OnCollection activators run, so the event's delta is
        // whatever they added; for example, 100 before and 105 after reports 5.
        int player_coins_before_coin_collected = SavedDataManager.playerCoreData.primaryCurrencyAmount;

        Active.activate_all_activators(coin, Active.TriggerType.OnCollection);

        if (on_coin_collected_event != null) {
            int player_coins_after_coin_collected = SavedDataManager.playerCoreData.primaryCurrencyAmount;
            on_coin_collected_event(coin, player_coins_after_coin_collected - player_coins_before_coin_collected, rescued_from_gutter);
        }

        // Gold skill coins are showing only the first time a coin is collected at ftue time
        if (TutorialManager.TutorialsEnabled && !SavedDataManager.playerSave.skillCoinCollected) {
            // Any of these three DataIDs marks the skill coin as collected, and only while
            // tutorials are enabled and the flag is still unset.
            if (coin.DataID == "1003" || coin.DataID == "1009" || coin.DataID == "1014") {
                SavedDataManager.playerSave.skillCoinCollected = true;
            }
        }

        // Show Skills Button on MainPage
        if (!SavedDataManager.playerSave.skillButtonUnlocked && SavedDataManager.playerSave.skillCoinCollected && Progression.Instance.CurrentLevel >= 2) {
            GUIManager.MainPage.SkillButtonManager.SetSkillButtonsState(true, true);
        }

        remove_coin(coin.gameObject);
    }

    public void process_rescued_coin_from_gutter(Coin coin_script) {
        process_coin_collected(coin_script, true);
    }

	private bool redeemed_coin_via_recover_bonus( Coin coin ) {
        SGF.DebugerExtension.Log(this, "todo redeemed_coin_via_recover_bonus");
		return false;
    }



    private void process_guttered_coin(Coin coin) {
        
        // Basic coins are never checked for redemption; a redeemed special stays in play and runs
        // OnSavedFromGutter instead of being removed.
        if ((coin.IsCategoryBasicCoin == false) && redeemed_coin_via_recover_bonus(coin)) {
            // The coin is still saved in the gutter
            Active.activate_all_activators(coin, Active.TriggerType.OnSavedFromGutter);
            return;
        }

        // The coin is removed before the OnGutter activators and the event run, so listeners
        // receive a coin that is already pooled.
        remove_coin(coin.gameObject);

        Active.activate_all_activators(coin, Active.TriggerType.OnGutter);

        if (on_coin_guttered_event != null) {
            on_coin_guttered_event(coin);
        }
    }
    
    private void remove_coin(GameObject coin_object) {
        

        Coin coin = coin_object.GetComponent<Coin>();
        // Read before pooling, because it decides whether special coins must be replenished.
        bool was_basic_grouped = coin.IsCategoryBasicCoin;
        Coin.send_coin_to_pool(coin_object);
        ItemStorage.Instance.destroy_item(coin_object, true);

        if (was_basic_grouped == false) {
            guarantee_minimum_special_coin_count();
        }
    }
    
    private void guarantee_minimum_special_coin_count() {
        // Does nothing until a machine is loaded.
        if (!MachineManager.IsMachineLoaded) {
            return;
        }

        int special_item_count = 0;
        foreach (ItemCollectable item in ItemStorage.Instance.CollectablesOnField) {
            if (item.SystemId == ITEM_SYSTEM_IDENTIFIER && item.GroupId != "Basic") {
                special_item_count++;
            }
        }

        // Counts only coins on the field; when no special coin is left, it triggers one
        // spawn_special on the current machine.
        if (special_item_count <= 0) {
            MachineManager.CurrentMachine.spawn_special();
        }
    }
}
