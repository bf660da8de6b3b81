/*
 * Plays the fly-to-counter effect for a player resource: one call spawns a small batch of prefab
 * copies at a start point, scatters and spins them, then flies them into a target point and
 * destroys them. CollectResources picks the per-type config, clamps the item count, starts the
 * spread tweens and schedules FlyToTarget after the spread has finished. FlyToTarget orders the
 * items by height so the highest arrives first, and uses the first and last arrivals to drive the
 * optional fly-off text and the widget's impact calls. All tweens run on unscaled time, so the
 * effect keeps playing when Time.timeScale is zero.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class CollectResourcesManager : Module<CollectResourcesManager>
{
    /// <summary>
    /// Every spawned item is parented here, so the start and target positions are in this
    /// container's local space.
    /// </summary>
    [SerializeField] private Transform parentContainer;

    /// <summary>
    /// Each config supplies the prefab and the random rotation bounds for one resource type; a type
    /// whose case leaves the config null produces no effect.
    /// </summary>
    [SerializeField, Header("specific Config")]
    private CollectConfig coinConfig, cashConfig, raiseWallConfig, coinShowerConfig, dropGiantConfig, spinWheelConfig, dashPointConfig, xpConfig;

    /// <summary>
    /// Resource type used only by the context-menu test below.
    /// </summary>
    [SerializeField, Header("Debug")] private PlayerResourceType debugType;

    /// <summary>
    /// Bounds for the number of spawned items; with the defaults, an amount of 3 spawns 3 items and
    /// an amount of 100 spawns 20.
    /// </summary>
    [Header("Base Config")]
    [SerializeField] private int minCount = 1;

    [SerializeField] private int maxCount = 20;
    /// <summary>
    /// The spread tween length; the fly-in is scheduled from it, so changing it also moves the
    /// fly-in start.
    /// </summary>
    [SerializeField] private float spreadOutDuration = 1.0f;
    [SerializeField] private float spreadOutDelay = 0.02f;

    /// <summary>
    /// Collect duration and delay time the fly-in, and each item starts collectDelay seconds after
    /// the one before it.
    /// </summary>
    [SerializeField] private float collectDuration = 0.5f;
    [SerializeField] private float collectDelay = 0.02f;

    /// <summary>
    /// Radius, in container-local units, of the random scatter around the start point.
    /// </summary>
    [SerializeField] private float spreadOutRange = 100f;
    public bool IsPlaying { get; private set; }

    protected override void AttemptToInitialize()
    {
        base.AttemptToInitialize();
    }

    /// <summary>
    /// Runs only for types that have a config and a non-zero amount; otherwise it returns at once
    /// without spawning anything or calling onComplete.
    /// </summary>
    public void CollectResources(PlayerResourceType type, int amount, Vector3 original, Vector3 target,
        WidgetPlayerResource widget, bool showText = true, Action onComplete = null, int flyoffTextDepth = 31)
    {
        // Both points are pushed to a depth offset, so items sit in front of the container
        // content: a start z of 0 becomes -100, and the target z is always forced to -100.
        original = original - Vector3.forward * 100f;
      
        target.z = -100f;
        
        // A negative amount still plays the effect, with a minimum of minCount items, and shows a
        // "-" text.
        if (amount == 0) return;
        List<Transform> currentResources = new List<Transform>();

        CollectConfig collectConfig = null;
        switch (type)
        {
            case PlayerResourceType.Invalid:
                break;
            case PlayerResourceType.DashPoint:
                collectConfig = dashPointConfig;
                break;
            case PlayerResourceType.PrimaryCurrency:
                collectConfig = coinConfig;
                break;
            case PlayerResourceType.PremiumCurrency:
                collectConfig = cashConfig;
                break;
            case PlayerResourceType.XP:
                collectConfig = xpConfig;
                break;
            case PlayerResourceType.RaiseWallCount:
                collectConfig = raiseWallConfig;
                break;
            case PlayerResourceType.CoinShowerCount:
                collectConfig = coinShowerConfig;
                break;
            case PlayerResourceType.DropGiantCount:
                collectConfig = dropGiantConfig;
                break;
            case PlayerResourceType.SpinWheelSpins:
                collectConfig = spinWheelConfig;
                break;
            case PlayerResourceType.VIPPoints:
                break;
            case PlayerResourceType.UpgradePoint:
                break;
            case PlayerResourceType.SpinWheelPrizes:
                break;
            case PlayerResourceType.QuestTokens:
                break;
            case PlayerResourceType.SeasonalPoints:
                break;
            case PlayerResourceType.ScratchOffTokens:
                break;
            case PlayerResourceType.CraftingItemSpecialEvent:
                break;
            case PlayerResourceType.SlotMachineSpins:
                break;
            default:
                break;
        }

        // Reached for Invalid and every type that has no config field, including VIPPoints and
        // QuestTokens.
        if (collectConfig == null) return;

        // The displayed count is capped and does not track large amounts, and premium currency
        // always uses exactly 10 items.
        int spawnCount = Mathf.Clamp(amount, minCount, maxCount);
        spawnCount = type == PlayerResourceType.PremiumCurrency ? 10 : spawnCount;

        for (int i = 0; i < spawnCount; i++)
        {
            Transform spawn = (Instantiate(collectConfig.Prefab) as GameObject).transform;
            // Parent first, then set local values, so the position is read relative to
            // parentContainer and not the world.
            spawn.SetParent(parentContainer);
            spawn.localPosition = original;
            spawn.localRotation = Quaternion.identity;
            spawn.localScale = Vector3.one;
            currentResources.Add(spawn);
        }

        for (int i = 0; i < currentResources.Count; i++)
        {
            // onUnitSphere also varies z, so the scatter also moves in depth as well as across the
            // screen.
            Vector3 randomDirection = UnityEngine.Random.onUnitSphere;
            Vector3 targetPosition = randomDirection * spreadOutRange + original;

            Vector3 rotationAngle = new Vector3(
                UnityEngine.Random.Range(collectConfig.minSpreadOutRotation.x,
                    collectConfig.maxSpreadOutRotation.x),
                UnityEngine.Random.Range(collectConfig.minSpreadOutRotation.y,
                    collectConfig.maxSpreadOutRotation.y),
                UnityEngine.Random.Range(collectConfig.minSpreadOutRotation.z,
                    collectConfig.maxSpreadOutRotation.z));

            // The random tilt goes on the first child, so each prefab needs at least one child,
            // and the root stays free for the spin below.
            currentResources[i].GetChild(0).localEulerAngles = rotationAngle;

            // Each item starts spreadOutDelay later than the previous one, e.g. item 19 starts
            // after 0.38 s with the defaults.
            currentResources[i].DOLocalMove(targetPosition, spreadOutDuration).SetDelay(spreadOutDelay * i).SetUpdate(true);
            if (type == PlayerResourceType.PremiumCurrency)
            {
                // Both spins are long-running (10 full turns over 40 s or 10 s) and keep turning
                // during the fly-in until the object is destroyed.
                currentResources[i].DORotate(new Vector3(0f, 0f, 3600f), 40f, RotateMode.LocalAxisAdd).SetUpdate(true);
                
            }
            else
            {
                currentResources[i].DORotate(new Vector3(0f, 3600f, 0f), 10f, RotateMode.LocalAxisAdd).SetUpdate(true);
            }
        }

        // Waits until the last spread tween should have finished: with 20 items, 1.0 + 20 × 0.02 =
        // 1.4 s, against a last finish at 1.0 + 19 × 0.02 = 1.38 s. onComplete runs right after
        // the fly-in tweens are scheduled, before any item has reached the target.
        this.ExecuteAfterDelay_Extend(spreadOutDuration + currentResources.Count * spreadOutDelay, () => { FlyToTarget(target , widget , amount, showText , flyoffTextDepth , currentResources);
            onComplete?.Invoke();
        });
    }

    /// <summary>
    /// Items are sorted by ascending y and walked from the end, so index 0 is the highest item and
    /// flies first. The first arrival shows the text and starts the widget impact, the last arrival
    /// stops it, and a single item does both.
    /// </summary>
    void FlyToTarget(Vector3 target, WidgetPlayerResource widget, int amount, bool showText , int flyoffTextDepth , List<Transform> currentResources)
    {
        currentResources.Sort(SortByY);
        for (int i = currentResources.Count - 1; i >= 0; i--)
        {
            int index = currentResources.Count - i - 1;
            var temp = currentResources[i];
            // Shrinks each item toward a random scale in [0, 0.3] while it flies; the extra 0.1 s
            // makes the shrink start slightly after the move.
            temp.DOScale(UnityEngine.Random.Range(0f, 0.3f), 0.5f).SetDelay(0.1f + index * collectDelay)
                .SetUpdate(true);
            // Only one item: it is both first and last to arrive, so it performs the start and
            // stop calls together.
            if (i == currentResources.Count - 1 && i == 0)
            {
                temp.DOLocalMove(target, collectDuration).SetDelay(index * collectDelay).SetUpdate(true).OnComplete(() =>
                {
                    if (showText && widget != null)
                    {
                        // Builds a sign and magnitude string from the full amount, not the item
                        // count, e.g. 12 gives "+12" and -5 gives "-5".
                        string text = (amount >= 0 ? "+" : "-") + Mathf.Abs(amount).ToString();
                        FlyoffManager.Instance.ShowText(widget, text, flyoffTextDepth);
                    }
                    Destroy(temp.gameObject);
                    if (widget != null)
                    {
                        widget.unpause();
                        widget.StartImpact();
                        widget.StopImpact();
                    }
                });
            }
            else if (i == currentResources.Count - 1)
            {
                temp.DOLocalMove(target, collectDuration).SetDelay(index * collectDelay).SetUpdate(true).OnComplete(() =>
                {
                    if (showText && widget != null)
                    {
                        string text = (amount >= 0 ? "+" : "-") + Mathf.Abs(amount).ToString();
                        FlyoffManager.Instance.ShowText(widget, text, flyoffTextDepth);
                    }
                    Destroy(temp.gameObject);
                    if (widget != null)
                    {
                        widget.unpause();
                        widget.StartImpact();
                    }
                });
            }
            else if (i == 0)
            {
                temp.DOLocalMove(target, collectDuration).SetDelay(index * collectDelay).SetUpdate(true)
                    .OnComplete(() =>
                    {
                        Destroy(temp.gameObject);
                        if (widget != null)
                        {
                            widget.StopImpact();
                        }
                    });
            }
            else
            {
                temp.DOLocalMove(target, collectDuration).SetDelay(index * collectDelay).SetUpdate(true)
                    .OnComplete(() => { Destroy(temp.gameObject); });
            }
        }
        
        // Each callback captured its own item through temp, so emptying the list does not affect
        // tweens already scheduled.
        currentResources.Clear();
    }

    /// <summary>
    /// Ascending comparison by local y for List.Sort.
    /// </summary>
    int SortByY(Transform t1, Transform t2)
    {
        Vector3 localPosition = t1.localPosition;
        return localPosition.y.CompareTo(t2.localPosition.y);
    }

    /// <summary>
    /// Editor context-menu test: amount 100 gives 20 items (10 for premium), with no widget and no
    /// text.
    /// </summary>
    [ContextMenu("Debug Collect Resources")]
    public void DebugCollectResources()
    {
        CollectResources(debugType, 100, new Vector3(0, 325f, 0), new Vector3(300f, 600f, 0), null, false);
    }
}
