/*
 * Stages a chest in front of a dedicated camera and animates currency pickups flying from it to an
 * on-screen widget. ShowChest parents the chest under chestLocation, sets layer 23 and turns the
 * camera on. HideChest tweens the chest down, then restores layer 20 and turns the camera off, so
 * the two are called as a pair. CollectResources spawns prefab clones chosen by resource type,
 * spreads them out from the chest and then flies them into the target, destroying each one on
 * arrival. Every tween calls SetUpdate(true), so the animations keep running while Time.timeScale
 * is zero.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class PerspectiveChestManager : Module<PerspectiveChestManager>
{
    /// <summary>
    /// Inactive except between ShowChest and HideChest; its ScreenToWorldPoint also maps collect
    /// targets.
    /// </summary>
    [SerializeField]
    private Camera perspectiveChestCamera;

    /// <summary>
    /// Parent of the shown chest; spawn and spread-out positions are offsets from its
    /// localPosition.
    /// </summary>
    [SerializeField]
    private Transform chestLocation;

    #region FX
    [SerializeField, Header("Suitcase FX")]
    private ParticleSystem fx_ChestAppear_Suitcase;
    [SerializeField]
    private ParticleSystem fx_ChestOepn_Suitcase;
    [SerializeField]
    private ParticleSystem fx_ChestDecoration_Suitcase;
    /// <summary>
    /// Read-only access to the FX objects, which AttemptToInitialize deactivates.
    /// </summary>
    public ParticleSystem FX_ChestAppear_Suitcase { get { return fx_ChestAppear_Suitcase; } }
    public ParticleSystem FX_ChestOepn_Suitcase { get { return fx_ChestOepn_Suitcase; } }
    public ParticleSystem FX_ChestDecoration_Suitcase { get { return fx_ChestDecoration_Suitcase; } }
    #endregion

    /// <summary>
    /// Parent of every spawned clone, so clone positions and DOLocalMove targets are in this
    /// object's space.
    /// </summary>
    [SerializeField]
    private Transform parentContainer;

    /// <summary>
    /// Used for PrimaryCurrency, while cashConfig serves PremiumCurrency.
    /// </summary>
    [SerializeField, Header("specific Config")]
    private CollectConfig coinConfig;
    [SerializeField]
    private CollectConfig cashConfig;
    
    [SerializeField, Header("Debug")]
    private PlayerResourceType debugType;

    /// <summary>
    /// Clamp range for how many clones an amount spawns.
    /// </summary>
    [SerializeField, Header("Base Config")]
    private int minCount = 1;
    [SerializeField]
    private int maxCount = 20;

    /// <summary>
    /// Seconds each clone spends spreading out; clone i is held back by i times spreadOutDelay.
    /// </summary>
    [SerializeField]
    private float spreadOutDuration = 1f;
    [SerializeField]
    private float spreadOutDelay = 0.02f;


    /// <summary>
    /// Seconds for the flight into the target; collectDelay is only used by FlyToTarget.
    /// </summary>
    [SerializeField]
    private float collectDuration = 0.5f;
    [SerializeField]
    private float collectDelay = 0.02f;

    [SerializeField]
    private float spreadOutRange = 100f;

    protected override void AttemptToInitialize()
    {
        base.AttemptToInitialize();
        // The camera and FX stay off until needed; ShowChest turns the camera back on.
        perspectiveChestCamera.gameObject.SetActive(false);
        fx_ChestAppear_Suitcase.gameObject.SetActive(false);
        fx_ChestOepn_Suitcase.gameObject.SetActive(false);
        fx_ChestDecoration_Suitcase.gameObject.SetActive(false);
    }

    public void ShowChest(ChestDisplay chestObject)
    {
        chestObject.PrepareSuitcaseForPerspectiveDisplay();

        // The chest keeps layer 23 while it is shown; HideChest sets it to 20.
        NGUITools.SetLayer(chestObject.gameObject, 23);

        chestObject.transform.SetParent(chestLocation);
        chestObject.transform.reset_locals();

        perspectiveChestCamera.gameObject.SetActive(true);
    }

    public void HideChest(ChestDisplay chestObject, System.Action onComplete)
    {
        // The target local Y is -2500 + 900 = -1600, reached in 0.5 s with an InBack ease.
        chestObject.transform.DOLocalMoveY(-2500 + 1f*900, 0.5f)
            .SetEase(Ease.InBack)
            .OnComplete(()=> 
            {
                // onComplete runs before the suitcase reset, the layer change and the camera
                // shutdown, so it still sees the chest in its shown state.
                if (onComplete != null)
                {
                    onComplete();
                }

                chestObject.ResetSuitcaseProperty();

                NGUITools.SetLayer(chestObject.gameObject, 20);

                perspectiveChestCamera.gameObject.SetActive(false);
            });
    }


    public void CollectResources(PlayerResourceType type, int amount, Vector3 target, WidgetPlayerResource widget, bool showText, System.Action onComplete = null)
    {
        // The z of the screen point sets the distance from the camera; the result is then taken
        // into this manager's local space.
        target = perspectiveChestCamera.ScreenToWorldPoint(target);
        target = transform.InverseTransformPoint(target);

        // A zero amount spawns nothing and reports completion at once.
        if (amount == 0)
        {
            if (onComplete != null)
            {
                onComplete();
            }
            return;
        }

        List<Transform> currentResources = new List<Transform>();
        CollectConfig config = null;

        // Only these two types get a config; every other type is caught by the null check below.
        switch (type)
        {
            case PlayerResourceType.Invalid:
                break;
            case PlayerResourceType.PrimaryCurrency:
                config = coinConfig;
                break;
            case PlayerResourceType.PremiumCurrency:
                config = cashConfig;
                break;
            default:
                break;
        }

        if (config == null)
        {
            if (onComplete != null)
            {
                onComplete();
            }
            return;
        }

        // With the defaults, an amount of 5 gives 5 clones, 500 gives 20 and a negative amount
        // gives 1.
        int count = Mathf.Clamp(amount, minCount, maxCount);

        // PremiumCurrency always spawns 10 clones, whatever the clamp gave.
        count = type == PlayerResourceType.PremiumCurrency ? 10 : count;


        for (int i = 0; i < count; i++)
        {
            Transform t = (Instantiate(config.Prefab) as GameObject).transform;
            t.SetParent(parentContainer);

            t.localPosition = chestLocation.transform.localPosition + new Vector3(Random.Range(-30, 30), Random.Range(100, 300), Random.Range(100, -100));
            t.rotation = Quaternion.identity;
            // Clones start at zero scale so they appear to grow out of the chest.
            t.localScale = Vector3.zero;

            currentResources.Add(t);
        }

        for (int i = 0; i < currentResources.Count; i++)
        {
            // The tweens for clone i start after spreadOutDelay * i, e.g. 0.02 * 5 = 0.1 s for
            // clone 5.
            Vector3 spreadVectore = chestLocation.transform.localPosition + new Vector3(Random.Range(-300, 300), Random.Range(300, 750), Random.Range(300, -300));

            Vector3 spreadOutAngle = new Vector3(Random.Range(config.minSpreadOutRotation.x, config.maxSpreadOutRotation.x),
                Random.Range(config.minSpreadOutRotation.y, config.maxSpreadOutRotation.y),
                Random.Range(config.minSpreadOutRotation.z, config.maxSpreadOutRotation.z));

            // Adding 360 on x, with FastBeyond360, gives each clone an extra full spin on top of
            // its random tilt.
            spreadOutAngle += new Vector3(360f, 0, 0);

            currentResources[i].DOLocalMove(spreadVectore, spreadOutDuration)
                .SetDelay(spreadOutDelay * i)
                .SetUpdate(true);

            currentResources[i].DOScale(1f, spreadOutDuration)
                .SetDelay(spreadOutDelay * i)
                .SetUpdate(true);

            currentResources[i].DORotate(spreadOutAngle, spreadOutDuration + 0.2f, RotateMode.FastBeyond360)
                .SetDelay(spreadOutDelay * i)
                .SetUpdate(true);

            // The collect phase starts when this clone's spread-out move ends: with the defaults,
            // clone 5 starts at 1 + 0.1 = 1.1 s.
            float timeItem = spreadOutDuration + spreadOutDelay * i;
            currentResources[i].DORotate(new Vector3(0f, 0f, 0f), collectDuration, RotateMode.FastBeyond360)
                .SetDelay(timeItem)
                .SetUpdate(true);

            currentResources[i].DOScale(Vector3.one*0.7f, collectDuration)
                .SetDelay(timeItem)
                .SetUpdate(true);

            // Each lambda captures its own transform. All flights last collectDuration after an
            // index-ordered delay, so clone 0 lands first and the last clone lands last.
            Transform temp = currentResources[i];
            // A lone clone does both jobs: it shows the text and starts the impact, then stops it
            // and fires onComplete.
            if (i == currentResources.Count - 1 && i == 0)
            {
                //有且只有一个
                temp.DOLocalMove(target, collectDuration)
                    .SetDelay(timeItem)
                    .OnComplete(() => {
                        if (showText && widget != null)
                        {
                            // The text is the sign and the amount, e.g. 25 becomes "+25".
                            string text = (amount >= 0 ? "+" : "-") + amount.ToString();
                            FlyoffManager.Instance.ShowText(widget, text, 31);
                        }
                        Destroy(temp.gameObject);

                        if (widget != null)
                        {
                            widget.unpause();
                            widget.StartImpact();
                            widget.StopImpact();
                        }

                        if (onComplete != null)
                        {
                            onComplete();
                        }
                    })
                    .SetUpdate(true);

                

            }
            else if (i == 0)
            {

                // The first clone to land shows the text and starts the widget impact.
                temp.DOLocalMove(target, collectDuration).SetDelay(timeItem)
                    .OnComplete(() =>
                    {
                        if (showText && widget != null)
                        {
                            string text = (amount >= 0 ? "+" : "-") + amount.ToString();
                            FlyoffManager.Instance.ShowText(widget, text, 31);
                        }
                        Destroy(temp.gameObject);

                        if (widget != null)
                        {
                            widget.unpause();
                            widget.StartImpact();
                        }

                    })
                    .SetUpdate(true);
            }
            else if (i == currentResources.Count - 1)
            {
                // The last clone to land stops the impact and fires onComplete once the whole
                // batch has arrived.
                temp.DOLocalMove(target, collectDuration).SetDelay(timeItem)
                    .OnComplete(() =>
                    {
                        Destroy(temp.gameObject);

                        if (widget != null)
                        {
                            widget.StopImpact();
                        }

                        if (onComplete != null)
                        {
                            onComplete();
                        }

                    })
                .SetUpdate(true);
            }

            else
            {
                temp.DOLocalMove(target, collectDuration).SetDelay(timeItem)
                    .OnComplete(() =>
                    {
                        Destroy(temp.gameObject);
                    })
                    .SetUpdate(true);
            }


        }
        // Clearing the local list leaves the tweens running, since their lambdas hold the
        // transforms.
        currentResources.Clear();

    }

    /// <summary>
    /// This sequence has no spread-out phase. Clones fly in descending local y, staggered by
    /// collectDelay, with no onComplete.
    /// </summary>
    void FlyToTarget(Vector3 target, WidgetPlayerResource widget, int amount, bool showText, List<Transform> currentResources)
    {
        currentResources.Sort(SortByY);

        for (int i = currentResources.Count - 1; i >= 0; i--)
        {
            // Walking backwards over the ascending sort gives the highest clone index 0: for 4
            // clones, i = 3 maps to 0 and i = 0 maps to 3.
            int index = currentResources.Count - i - 1;

            Transform temp = currentResources[i];

            temp.DORotate(Vector3.zero, collectDuration, RotateMode.FastBeyond360)
                .SetDelay(index* collectDelay)
                .SetUpdate(true);

            // A lone clone is only destroyed here, with no text and no widget call.
            if (i == currentResources.Count - 1 && i == 0)
            {
                //有且只有一个
                temp.DOLocalMove(target, collectDuration)
                    .SetDelay(index* collectDelay)
                    .OnComplete(() => {
                        Destroy(temp.gameObject);
                    })
                    .SetUpdate(true);
            }
            else if (i == currentResources.Count - 1)
            {
                // The highest clone lands first and starts the impact; the lowest (i == 0) lands
                // last and stops it.
                temp.DOLocalMove(target, collectDuration)
                    .SetDelay(index* collectDelay)
                    .OnComplete(() =>
                    {
                        if (showText && widget != null)
                        {
                            string text = (amount >= 0 ? "+" : "-") + amount.ToString();
                            FlyoffManager.Instance.ShowText(widget, text, 31);
                        }
                        Destroy(temp.gameObject);

                        if (widget != null)
                        {
                            widget.unpause();
                            widget.StartImpact();
                        }

                    })
                    .SetUpdate(true);
            }
            else if (i == 0)
            {
                temp.DOLocalMove(target, collectDuration)
                    .SetDelay(index* collectDelay)
                    .OnComplete(() =>
                    {
                        Destroy(temp.gameObject);

                        if (widget != null)
                        {
                            widget.StopImpact();
                        }

                    })
                .SetUpdate(true);
            }

            else
            {
                temp.DOLocalMove(target, collectDuration)
                    .SetDelay(index*collectDelay)
                    .OnComplete(() =>
                    {
                        Destroy(temp.gameObject);
                    })
                    .SetUpdate(true);
            }

         
        }
        currentResources.Clear();
    }


    /// <summary>
    /// Sorts ascending by local y.
    /// </summary>
    int SortByY(Transform t1, Transform t2)
    {
        return (t1.localPosition.y).CompareTo(t2.localPosition.y);
    }
    
    [ContextMenu("Debug Collect Resources")]
    public void DebugCollectResources()
    {
        // Flies 20 of debugType to a fixed screen point with no widget and no text.
        CollectResources(debugType, 20, new Vector3(0f, 636f, 1991f), null, false);
    }

    void Update()
    {
        // The H and J keys trigger the same debug collect.
        if(Input.GetKeyDown(KeyCode.H))
        {
            DebugCollectResources();
        }

        if (Input.GetKeyDown(KeyCode.J))
        {
            CollectResources(debugType, 20, new Vector3(0f, 636f, 1991f), null, false);
        }

    }

}
