/*
 * Drives one smashable egg in the egg grid. Initialize stores its index and a callback that
 * receives that index when the egg's button is clicked. Eggs and their point tags use silver or
 * golden sprites depending on whether double points are active. On the miss path, the egg waits a
 * random delay, then breaks and reveals its value. On the click path, a hammer animation starts
 * and the value is stored; TriggerHitEffectAnimation later breaks the egg, reveals the value and,
 * when doubled, flips the tag to gold and doubles the number. ShowCollectEffect flies the tag
 * toward a point and then resets it.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class GUIEggItem : MonoBehaviour
{
    const string silverEggSpriteName = "yindan";
    const string goldenEggSpriteName = "jindan";

    const string silverEggPointSpriteName = "biaoqian02";
    const string goldenEggPointSpriteName = "biaoqian01";

    [SerializeField]
    UISprite sprite_EggIcon;

    [SerializeField]
    UISprite sprite_PointBG;

    [SerializeField]
    UILabel label_Point;

    [SerializeField]
    ParticleSystem fx_DoublePoint;

    [SerializeField]
    ParticleSystem fx_SilverBreak;

    [SerializeField]
    ParticleSystem fx_GoldenBreak;

    [SerializeField]
    ParticleSystem fx_SilverTurnToGolden;

    [SerializeField]
    Animator hammerAnimator;

    [SerializeField]
    UIButton scratchButton;

    [SerializeField]
    Animator eggAnimatior;

    System.Action<int> onScratchButtonClickEvent;

    int index;

    public void Initialize(int index, System.Action<int> onScratchButtonClickEvent)
    {
        this.onScratchButtonClickEvent = onScratchButtonClickEvent;
        this.index = index;

        EventDelegate.Add(scratchButton.onClick, OnScratchButtonClickListener);
    }

	public void Actuate()
    {
        RefreshDisplay(false);
        sprite_EggIcon.gameObject.SetActive(true);
        sprite_PointBG.gameObject.SetActive(false);
    }

    //Idle play according to random time, avoid playing synchornize;
    public void PlayIdle()
    {
        // A random normalized start time between 0 and 1 keeps the eggs' idle loops out of step.
        eggAnimatior.Play("Idle", 0, UnityEngine.Random.value);
    }

    void RefreshDisplay(bool doublePointActive)
    {
        // true selects the golden egg and tag sprites, false the silver ones.
        sprite_EggIcon.spriteName = doublePointActive ? goldenEggSpriteName : silverEggSpriteName;
        sprite_PointBG.spriteName = doublePointActive ? goldenEggPointSpriteName : silverEggPointSpriteName;
    }

    //The shuffle animation when get result
    public void StartShuffle(bool doublePointEnable)
    {
        // Each egg grows from zero after a random 0–0.5 s delay, so the grid pops in staggered.
        transform.localScale = Vector3.zero;

        sprite_PointBG.gameObject.SetActive(false);
        sprite_EggIcon.gameObject.SetActive(true);

        transform.DOScale(Vector3.one, 0.5f).SetDelay(Random.Range(0.0f, 0.5f)).SetEase(Ease.OutBack);
        RefreshDisplay(doublePointEnable);
    }

    public float ShowCollectEffect(Vector3 targetWorldPos)
    {
        sprite_PointBG.gameObject.SetActive(true);

        // The target is converted into the tag parent's local space for DOLocalMove, and the
        // flight ends 50 units above it.
        Vector3 targetLocalPos = sprite_PointBG.transform.parent.InverseTransformPoint(targetWorldPos);

        sprite_PointBG.transform.DOLocalMove(targetLocalPos + Vector3.up * 50f, 0.8f).SetEase(Ease.InCubic);
        // The scale tween lasts 1 s, outlasting the 0.8 s move; its completion hides the tag and
        // resets its position and scale so it can be used again.
        sprite_PointBG.transform.DOScale(0.2f, 1f).OnComplete(delegate 
        {
            sprite_PointBG.gameObject.SetActive(false);
            sprite_PointBG.transform.localPosition = Vector3.zero;
            sprite_PointBG.transform.localScale = Vector3.one;
        });
        // Returns the move duration so callers know how long to wait.
        return 0.8f;
    }

    void SetValue(int value, bool doublePointEnable)
    {
        label_Point.text = value.ToString();
        sprite_PointBG.gameObject.SetActive(true);
        // The tag always starts silver; gold appears only through the doubling sequence below.
        RefreshDisplay(false);

        if (doublePointEnable)
        {
            // Doubling timeline: at 1.5 s the tag turns edge-on over 0.1 s and switches to gold.
            // From 1.6 s it shakes and spins to 360° over 0.3 s. At about 1.9 s the label doubles,
            // for example 10 becomes 20.
            sprite_PointBG.transform.DORotate(new Vector3(90f, 0f, 0f), 0.1f).SetDelay(1.5f).OnComplete(delegate
            {
                RefreshDisplay(true);
            });

            sprite_PointBG.transform.DOShakeScale(0.3f, 1, 10, 90f).SetDelay(1.6f);

            sprite_PointBG.transform.DORotate(new Vector3(360f, 0f, 0f), 0.3f)
                                         .SetDelay(1.6f)
                                         .SetEase(Ease.OutBack)
                                         .OnComplete(delegate
                                             {
                                                 fx_DoublePoint.Play();
                                                 label_Point.text = (value * 2).ToString();
                                             });
        }
    }

    public void scratch_and_show_points_from_miss( int value, bool doublePointEnable)
    {
        StartCoroutine(RandomDelayScratchOffMiss( value, doublePointEnable));
    }

    IEnumerator RandomDelayScratchOffMiss( int value, bool doublePointEnable)
    {
        yield return new WaitForSeconds(Random.Range(0.0f, 0.5f));

        sprite_EggIcon.gameObject.SetActive(false);
        hammerAnimator.transform.parent.gameObject.SetActive(false);
        // The miss path passes false, so there is no doubling animation; doublePointEnable only
        // chooses the golden break effect.
        SetValue(value, false);

        if (doublePointEnable)
        {
            fx_GoldenBreak.Play();
        }
        else
        {
            fx_SilverBreak.Play();
        }

        GUIManager.PlayGUISound(GUIManager.SmashEggClip);
    }

    /// <summary>
    /// Holds the value and flag between scratch_and_show_points_from_click and
    /// TriggerHitEffectAnimation.
    /// </summary>
    int tempValue;
    bool tempDoublePointEnable;

    public float scratch_and_show_points_from_click(int value, bool doublePointEnable)
    {
        tempDoublePointEnable = doublePointEnable;
        tempValue = value;
        hammerAnimator.transform.parent.gameObject.SetActive(true);
        hammerAnimator.SetTrigger("Hit");
        // Returns how long callers should wait: 1.9 s covers the doubling timeline in SetValue,
        // and 1.0 s is used otherwise.
        return doublePointEnable ? 1.9f : 1.0f;
    }

    public void TriggerHitEffectAnimation()
    {
        sprite_EggIcon.gameObject.SetActive(false);
        hammerAnimator.transform.parent.gameObject.SetActive(false);
        SetValue(tempValue, tempDoublePointEnable);

        if (tempDoublePointEnable)
        {
            fx_GoldenBreak.Play();
        }
        else
        {
            fx_SilverBreak.Play();
        }

        GUIManager.PlayGUISound(GUIManager.SmashEggClip);
    }

    void OnScratchButtonClickListener()
    {
        // Without a callback from Initialize, clicks do nothing.
        if (onScratchButtonClickEvent != null)
        {
            onScratchButtonClickEvent(index);
        }
    }

    public void SilverEggTurnToGolden()
    {
        StartCoroutine(RandomDelayEggTurn());
    }

    IEnumerator RandomDelayEggTurn()
    {
        // The egg turns gold after 0.3 to 0.8 s, so eggs change at different moments.
        yield return new WaitForSeconds(0.3f + Random.Range(0.0f, 0.5f));

        fx_SilverTurnToGolden.Play();
        RefreshDisplay(true);
    }

    /*Test*/

    [ContextMenu("Debug Set Value")]
    void DebugTest()
    {
        scratch_and_show_points_from_miss(10, false);
    }
}
