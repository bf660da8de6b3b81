/*
 * Runs one skill button for a single resource type. It shows one of three state objects, applies
 * the skill and charges for it on click, and dims itself during a cooldown. Initialize shows the
 * state that matches the player's stock and listens for resource changes to keep the count label
 * and state current. Every state change slides the button out, swaps the visible object at the
 * halfway point, slides it back, and then raises the static state-change event. Clicks are routed
 * by currentState to a free use, a paid use or a video request.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class SkillButton : MonoBehaviour
{
    /// <summary>
    /// None is currentState's default value, so the first call with any other state passes the
    /// early-return check in SetSkillButtonDisplayState.
    /// </summary>
    public enum SkillButtonState
    {
        None,
        Available,
        Unavailable,
        Video
    }
    [SerializeField] private UIButton button;
    [SerializeField] private UISprite coolDownMask;
    
    [SerializeField] private GameObject availableState;
    [SerializeField] private GameObject unAvailableState;
    [SerializeField] private GameObject videoState;

    /// <summary>
    /// The resource this button spends and displays; it selects the skill ApplySkill runs and the
    /// analytics names that get logged.
    /// </summary>
    [SerializeField] private PlayerResourceType resourcesType;
    [SerializeField] private PlayerResourceChangeType resourcesChangeType;
    
    [SerializeField] private UILabel lable_availableAmount;
    [SerializeField] private UILabel label_Price;
    /// <summary>
    /// Cost in premium currency once the free uses run out; it is also written to label_Price.
    /// </summary>
    [SerializeField] private int price = 10;
    
    private SkillButtonState currentState;
    
    /// <summary>
    /// Static, so one subscription hears every button; the resource type tells the buttons apart.
    /// </summary>
    public static event Action<PlayerResourceType, SkillButtonState> onSkillButtonStateChangeEvent;
    public event Action<PlayerResourceType> OnButtonClickEvent;
    public event Action WatchVideoClickEvent;

    public SkillButtonState CurrentState { get { return currentState; } }

    public UIButton Button { get { return button; } }
    
    /// <summary>
    /// Sets the first visual state and the labels, then subscribes to resource changes and to the
    /// button's click.
    /// </summary>
    public void Initialize()
    {
        UpdateButtonState();
        
        lable_availableAmount.text = MSingletonMonoBehaviour<PlayerStats>.Instance.GetAmount(resourcesType).ToString();
        
        PlayerStats.on_player_resource_changed_event += OnPlayerResourceChangedListener;
        
        EventDelegate.Add(button.onClick, OnButtonClickListener);

        label_Price.text = price.ToString();
    }
    
    /// <summary>
    /// Ignores changes to other resources. For its own resource it refreshes the count and may
    /// switch between Available and Unavailable.
    /// </summary>
    public void OnPlayerResourceChangedListener(PlayerResourceType resource_type, int delta, PlayerResourceChangeType change_type)
    {
        if (resource_type != resourcesType)
        {
            return;
        }
        
        lable_availableAmount.text = MSingletonMonoBehaviour<PlayerStats>.Instance.GetAmount(resourcesType).ToString();
        
        UpdateButtonState();
    }

    /// <summary>
    /// A stock above zero gives Available and zero or less gives Unavailable; Video is set only by
    /// a direct SetSkillButtonDisplayState call.
    /// </summary>
    private void UpdateButtonState()
    {
        int availableAmout = MSingletonMonoBehaviour<PlayerStats>.Instance.GetAmount(resourcesType);
        SetSkillButtonDisplayState(availableAmout > 0 ? SkillButtonState.Available : SkillButtonState.Unavailable);
    }

    public void SetSkillButtonDisplayState(SkillButtonState state)
    {
        // currentState changes only inside the delayed callback. For half a second the old state
        // is still seen here, so a second call for the same target also runs.
        if (currentState == state)
        {
            return;
        }

        // SetUpdate(true) runs the slides on unscaled time, so they play even when Time.timeScale
        // is zero. The button leaves toward x 200 over 0.5 seconds.
        transform.DOLocalMoveX(200f, 0.5f).SetUpdate(true).SetEase(Ease.InBack);
        MonoBehaviourProxy.ExecuteAfterDelay(0.5f, () =>
        {
            // All three objects are hidden before one is shown. For None, all of them stay hidden
            // and currentState keeps its value.
            availableState.SetActive(false);
            unAvailableState.SetActive(false);
            videoState.SetActive(false);

            switch (state)
            {
                case SkillButtonState.Available:
                    availableState.SetActive(true);
                    
                    currentState = SkillButtonState.Available;
                    break;
                case SkillButtonState.Unavailable:
                    unAvailableState.SetActive(true);
                    
                    currentState = SkillButtonState.Unavailable;
                    break;
                case SkillButtonState.Video:
                    // A video offer removes any cooldown mask and re-enables the button.
                    StopCoolDown();
                    
                    videoState.SetActive(true);
                    currentState = SkillButtonState.Video;

                    if (resourcesType == PlayerResourceType.RaiseWallCount)
                    {
                        MSingletonNormal<FlurryAnalysis>.Instance.LogEventButtonEvent("PushEvent_Wall_ADReady");
                    }
                    else if (resourcesType == PlayerResourceType.CoinShowerCount)
                    {
                        MSingletonNormal<FlurryAnalysis>.Instance.LogEventButtonEvent("PushEvent_CoinShower_ADReady");
                    }
                    else if (resourcesType == PlayerResourceType.DropGiantCount)
                    {
                        MSingletonNormal<FlurryAnalysis>.Instance.LogEventButtonEvent("PushEvent_GaintCoin_ADReady");
                    }

                    break;
                default:
                    break;
            }
        });
        
        // The delay starts this slide when the slide-out ends, so the button goes out from 0 to
        // 0.5 seconds and comes back from 0.5 to 1.
        transform.DOLocalMoveX(0f, 0.5f).SetDelay(0.5f).SetUpdate(true).SetEase(Ease.OutBack);
        // Listeners hear about the change only once the button is back in place.
        MonoBehaviourProxy.ExecuteAfterDelay(1f, () =>
        {
            if (onSkillButtonStateChangeEvent != null)
            {
                onSkillButtonStateChangeEvent(resourcesType, state);
            }
        });
    }

    private void OnButtonClickListener()
    {
        switch (currentState)
        {
            case SkillButtonState.Available:
                OnAvailableStateClickListener();
                break;
            case SkillButtonState.Unavailable:
                OnUnavailableStateClickListener();
                break;
            case SkillButtonState.Video:
                OnVideoStateClickListener();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Maps the resource type to its effect; any other type applies nothing here.
    /// </summary>
    private void ApplySkill()
    {
        if (resourcesType == PlayerResourceType.RaiseWallCount)
        {
            MachineManager.CurrentMachine.raise_walls();
        }
        else if (resourcesType == PlayerResourceType.CoinShowerCount)
        {
            MSingletonNormal<CoinEffectShower>.Instance.apply();
        }
        else if (resourcesType == PlayerResourceType.DropGiantCount)
        {
            MSingletonNormal<CoinEffectDropGiant>.Instance.apply();
        }
    }

    private void OnAvailableStateClickListener()
    {
        if (resourcesType == PlayerResourceType.RaiseWallCount)
        {
            MSingletonNormal<FlurryAnalysis>.Instance.LogMainButtonEvent("MainButton_Wall_Free");
        }
        else if (resourcesType == PlayerResourceType.CoinShowerCount)
        {
            MSingletonNormal<FlurryAnalysis>.Instance.LogMainButtonEvent("MainButton_CoinShower_Free");
        }
        else if (resourcesType == PlayerResourceType.DropGiantCount)
        {
            MSingletonNormal<FlurryAnalysis>.Instance.LogMainButtonEvent("MainButton_GaintCoin_Free");
        }

        // The skill is applied before one unit is deducted. OnButtonClickEvent then lets
        // SkillButtonManager start the shared cooldown.
        ApplySkill();
        
        MSingletonMonoBehaviour<PlayerStats>.Instance.AddAmount(resourcesType, -1, resourcesChangeType);
        
        if (OnButtonClickEvent != null)
        {
            OnButtonClickEvent(resourcesType);
        }
    }
    
    private void OnUnavailableStateClickListener()
    {
        // Buys one use with premium currency. With price 10 and a balance of 25, the skill runs
        // and 10 is deducted, leaving 15. With a balance of 9, only a toast appears and nothing is
        // charged.
        if (MSingletonMonoBehaviour<PlayerStats>.Instance.GetAmount(PlayerResourceType.PremiumCurrency) >= price)
        {
            if (resourcesType == PlayerResourceType.RaiseWallCount)
            {
                MSingletonNormal<FlurryAnalysis>.Instance.LogMainButtonEvent("MainButton_Wall_Cash");
                MSingletonNormal<FlurryAnalysis>.Instance.LogCashEvent("Cash_Skill_Wall");
            }
            else if (resourcesType == PlayerResourceType.CoinShowerCount)
            {
                MSingletonNormal<FlurryAnalysis>.Instance.LogMainButtonEvent("MainButton_CoinShower_Cash");
                MSingletonNormal<FlurryAnalysis>.Instance.LogCashEvent("Cash_Skill_CoinShower");
            }
            else if (resourcesType == PlayerResourceType.DropGiantCount)
            {
                MSingletonNormal<FlurryAnalysis>.Instance.LogMainButtonEvent("MainButton_GaintCoin_Cash");
                MSingletonNormal<FlurryAnalysis>.Instance.LogCashEvent("Cash_Skill_GaintCoin");
            }

            ApplySkill();
            
            // The deduction is recorded with PlayerResourceChangeType.Debug rather than
            // resourcesChangeType.
            MSingletonMonoBehaviour<PlayerStats>.Instance.AddAmount(PlayerResourceType.PremiumCurrency, -1 * price, PlayerResourceChangeType.Debug);
            
            if (OnButtonClickEvent != null)
            {
                OnButtonClickEvent(resourcesType);
            }
        }
        else
        {
            MSingletonMonoBehaviour<ToastHelper>.Instance.ShowToast("2");
        }
    }
    
    private void OnVideoStateClickListener()
    {
        // The toast does not end the method. WatchVideoClickEvent and OnButtonClickEvent still
        // fire, so the shared cooldown starts even when no ad is ready.
        if (!Platform.IsVideoAdsReady())
        {
            MSingletonMonoBehaviour<ToastHelper>.Instance.ShowToast("8");
        }
        
        // Nothing is applied or charged here; only subscribers of WatchVideoClickEvent act on the
        // click.
        if (WatchVideoClickEvent != null)
        {
            WatchVideoClickEvent();
        }
        
        if (OnButtonClickEvent != null)
        {
            OnButtonClickEvent(resourcesType);
        }

        if (resourcesType == PlayerResourceType.RaiseWallCount)
        {
            MSingletonNormal<FlurryAnalysis>.Instance.LogEventButtonEvent("PushEvent_Wall_ADClick");
        }
        else if (resourcesType == PlayerResourceType.CoinShowerCount)
        {
            MSingletonNormal<FlurryAnalysis>.Instance.LogEventButtonEvent("PushEvent_CoinShower_ADClick");
        }
        else if (resourcesType == PlayerResourceType.DropGiantCount)
        {
            MSingletonNormal<FlurryAnalysis>.Instance.LogEventButtonEvent("PushEvent_GaintCoin_ADClick");
        }
    }

    /// <summary>
    /// Fills the mask to 1 and drains it to 0 over one second while the button is disabled. This
    /// tween runs on scaled time, unlike the slides. StopCoolDown runs before onComplete.
    /// </summary>
    public void StartCooldown(Action onComplete = null)
    {
        coolDownMask.fillAmount = 1f;
        coolDownMask.gameObject.SetActive(true);
        button.enabled = false;
        DOTween.To(() => coolDownMask.fillAmount, x => coolDownMask.fillAmount = x, 0f, 1f).OnComplete(() =>
        {
            StopCoolDown();
            if (onComplete != null)
            {
                onComplete();
            }
        });
    }
    
    public void StopCoolDown()
    {
        // Calling this early, as the Video state does, leaves a running fill tween alone, and that
        // tween's completion still calls StopCoolDown and onComplete later.
        coolDownMask.gameObject.SetActive(false);
        button.enabled = true;
    }
}
