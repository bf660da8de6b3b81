/*
 * Shows the player's level and XP fill, switching between an "LV n" label and a percentage label.
 * Actuate hooks three Progression events and Deactuate removes the same handlers. Show paints the
 * current values once. Progress changes resize the bar, its container and its particle rate. A
 * non-level-up notice opens a timed window in which Update shows the percentage instead of the
 * level, and a level-up closes it. Update does nothing until Initialize has run.
 */
using UnityEngine;

public class GUILevelProgressBar : MonoBehaviour
{
    [SerializeField]
    UILabel label_CurrentLevel;

    [SerializeField]
    Transform p_xp_bar_container;

    [SerializeField]
    ParticleSystem p_xp_bar;

    [SerializeField]
    UIProgressBar levelProgress;

    [SerializeField]
    UILabel label_XP;

    [SerializeField]
    UISprite icon;

    [SerializeField]
    float xpDisplayDuration = 2f;

    /// <summary>
    /// Time.time at which the percentage label stops showing; 0 or any past time means Update shows
    /// the level label.
    /// </summary>
    float switchTimer;

    public bool IsInitialized { get; private set; }

    public Transform IconLocation { get { return icon.transform; } }

    public void Initialize()
    {
        if (IsInitialized)
        {
            return;
        }
        IsInitialized = true;
    }

    public void Actuate()
    {
        // Each call adds one more subscription of each handler, so it should be paired with one
        // Deactuate call to avoid duplicate callbacks.
        MSingletonMonoBehaviour<Progression>.Instance.onCurrentLevelChangeEvent += OnCurrentLevelChangeListener;
        MSingletonMonoBehaviour<Progression>.Instance.onLevelProgressChangeEvent += OnLevelProgressChangeListener;
        MSingletonMonoBehaviour<Progression>.Instance.OnLevelUpChangeEvent += OnLevelUpChangeListener;
    }

    public void Deactuate()
    {
        MSingletonMonoBehaviour<Progression>.Instance.onCurrentLevelChangeEvent -= OnCurrentLevelChangeListener;
        MSingletonMonoBehaviour<Progression>.Instance.onLevelProgressChangeEvent -= OnLevelProgressChangeListener;
        MSingletonMonoBehaviour<Progression>.Instance.OnLevelUpChangeEvent -= OnLevelUpChangeListener;
    }

    public void Show()
    {
        label_CurrentLevel.text = "LV " + MSingletonMonoBehaviour<Progression>.Instance.CurrentLevel;
        UpdateXPFill(MSingletonMonoBehaviour<Progression>.Instance.LevelProgress);

        // LevelProgress is a 0–1 fraction; the cast truncates, so 0.456 becomes 45 and shows
        // "45%".
        label_XP.text = (int)(MSingletonMonoBehaviour<Progression>.Instance.LevelProgress * 100) + "%";

        label_XP.gameObject.SetActive(false);
        label_CurrentLevel.gameObject.SetActive(true);
    }

    void OnCurrentLevelChangeListener(int currentLevel)
    {
        // The text comes from the Progression singleton, not from the currentLevel argument.
        label_CurrentLevel.text = "LV " + MSingletonMonoBehaviour<Progression>.Instance.CurrentLevel;
    }

    void OnLevelProgressChangeListener(float expPercentage)
    {
        UpdateXPFill(expPercentage);
        label_XP.text = (int)(expPercentage * 100) + "%";
    }

    void UpdateXPFill(float expPercentage)
    {
        this.levelProgress.value = expPercentage;
        // The container's x scale follows the same fraction, so 0.5 shows it at half width.
        p_xp_bar_container.transform.localScale = new Vector3(expPercentage, 1, 1);

        // The particle rate is proportional to the fill: 20 per second when full, 10 at 0.5, none
        // when empty.
        p_xp_bar.emissionRate = 20 * expPercentage;
    }

    void OnLevelUpChangeListener(bool isLevelUp)
    {
        if (isLevelUp)
        {
            HideXP();
        }
        else
        {
            ShowXP();
        }
    }

    void ShowXP()
    {
        // With Time.time 30 and the default duration of 2, the percentage shows until 32; another
        // notice in that window pushes the end time out again.
        switchTimer = Time.time + xpDisplayDuration;
    }

    void HideXP()
    {
        // Resetting the timer keeps Update on the level label, and the labels are also swapped
        // right away so there is no one-frame gap.
        switchTimer = 0;
        label_XP.gameObject.SetActive(false);
        label_CurrentLevel.gameObject.SetActive(true);

        p_xp_bar.Clear();
    }

    void Update()
    {
        if (!IsInitialized)
        {
            return;
        }

        // Label visibility is rewritten every frame once initialized, so any visibility set
        // elsewhere is overwritten here.
        if (Time.time < switchTimer)
        {
            label_XP.gameObject.SetActive(true);
            label_CurrentLevel.gameObject.SetActive(false);
        }
        else
        {
            label_XP.gameObject.SetActive(false);
            label_CurrentLevel.gameObject.SetActive(true);
        }
    }
}
