/*
 * Settings popup with four on/off switches for music, sound effects, vibration and notifications.
 * Clicks flip the first three flags in SavedDataManager.playerSave, or the notification status
 * through Platform, and then refresh that switch. Each refresh slides the knob to x = 39 when on
 * or -39 when off and swaps the background sprite; the music refresh also applies the state to
 * background music. Show refreshes all four switches before scaling the window in, and the hide
 * waits for a scale-out tween.
 */
using UnityEngine;
using DG.Tweening;


public class OptionDialog : GUIPopup
{
    [SerializeField]
    private Transform window;

    // music
    [SerializeField]
    [Header("Music")]
    private UIButton button_Music;

    [SerializeField]
    private Transform toggle_Music;

    [SerializeField]
    private UISprite sprite_MusicBG;

    // sound
    [SerializeField]
    [Header("Sound")]
    private UIButton button_Sound;

    [SerializeField]
    private Transform toggle_Sound;

    [SerializeField]
    private UISprite sprite_SoundBG;

    // vibration
    [SerializeField]
    [Header("Vibration")]
    private UIButton button_Vibration;

    [SerializeField]
    private Transform toggle_Vibration;

    [SerializeField]
    private UISprite sprite_VibrationBG;

    // notification
    [SerializeField]
    [Header("Notification")]
    private UIButton button_Notifications;
    [SerializeField]
    private Transform toggle_Notifications;
    [SerializeField]
    private UISprite sprite_NotificationsBG;

    protected override void AttemptInitializeGUIPopup()
    {
        base.AttemptInitializeGUIPopup();

        EventDelegate.Add(button_Music.onClick, OnMusicButtonClick);
        EventDelegate.Add(button_Sound.onClick, OnSoundButtonClick);
        EventDelegate.Add(button_Vibration.onClick, OnVibrationButtonClick);
        EventDelegate.Add(button_Notifications.onClick, OnNotificationButtonClick);
    }

    public void Show()
    {
        // All switches are synced with the stored state before the window appears, because the
        // Update methods run only here and on clicks.
        UpdateMusicButton();
        UpdateSoundButton();
        UpdateVibrationButton();
        UpdateNotificationButton();

        ShowInternal();
        window.localScale = Vector3.zero;
        window.DOScale(1, 0.4f).SetEase(Ease.OutBack);
    }

    protected override void GUIHideComplete()
    {
        // The base hide is deferred until the 0.3 s InBack scale-out completes.
        window.DOScale(0, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
        {
            base.GUIHideComplete();
        });
    }

    private void OnMusicButtonClick()
    {
        SavedDataManager.playerSave.musicON = !SavedDataManager.playerSave.musicON;
        UpdateMusicButton();
    }

    private void OnSoundButtonClick()
    {
        SavedDataManager.playerSave.sfxON = !SavedDataManager.playerSave.sfxON;
        UpdateSoundButton();
    }

    private void OnVibrationButtonClick()
    {
        SavedDataManager.playerSave.vibrationON = !SavedDataManager.playerSave.vibrationON;
        UpdateVibrationButton();
    }

    private void OnNotificationButtonClick()
    {
        // Notification state is kept by Platform rather than playerSave, so the refresh reads it
        // back from Platform instead of holding a local flag.
        Platform.SetNotificationStatus(!Platform.IsNotificationOn());
        UpdateNotificationButton();
    }

    private void UpdateMusicButton()
    {
        // The knob slides over 0.2 s to +39 for on and -39 for off.
        toggle_Music.DOLocalMoveX(SavedDataManager.playerSave.musicON ? 39 : -39, 0.2f)
            .SetEase(Ease.OutCirc);

        sprite_MusicBG.spriteName = SavedDataManager.playerSave.musicON ? "set_openbg" : "set_openbg02";

        // Music is the only switch whose refresh also pushes the new state to AppMain, so toggling
        // it changes the background music at once.
        MSingletonMonoBehaviour<AppMain>.Instance.SetBGMState(SavedDataManager.playerSave.musicON);
    }

    private void UpdateSoundButton()
    {
        toggle_Sound.DOLocalMoveX(SavedDataManager.playerSave.sfxON ? 39 : -39, 0.2f)
            .SetEase(Ease.OutCirc);

        sprite_SoundBG.spriteName = SavedDataManager.playerSave.sfxON ? "set_openbg" : "set_openbg02";
    }

    private void UpdateVibrationButton()
    {
        toggle_Vibration.DOLocalMoveX(SavedDataManager.playerSave.vibrationON ? 39 : -39, 0.2f)
            .SetEase(Ease.OutCirc);

        sprite_VibrationBG.spriteName = SavedDataManager.playerSave.vibrationON ? "set_openbg" : "set_openbg02";
    }

    private void UpdateNotificationButton()
    {
        // Read back from Platform after the toggle, so the knob and sprite show whatever status
        // Platform reports.
        bool notificationOn = Platform.IsNotificationOn();
        toggle_Notifications.DOLocalMoveX(notificationOn ? 39 : -39, 0.2f)
            .SetEase(Ease.OutCirc);

        sprite_NotificationsBG.spriteName = notificationOn ? "set_openbg" : "set_openbg02";
    }
}
