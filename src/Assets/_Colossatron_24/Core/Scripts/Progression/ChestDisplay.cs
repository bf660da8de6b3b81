/*
 * Drives a chest model's look. SetChestState shows exactly one of four child models and, for the
 * clipped-open model, tweens its lid open with DOTween. Open, appear and idle animations are
 * started by state name on two Animators. When the normal chest's animator is already in the
 * requested open state, a coroutine moves it to an idle state for one frame and then plays the
 * open state again, so the animation restarts. Suitcase variants are scaled up for display over
 * GUI by PrepareSuitcaseForPerspectiveDisplay, and ResetSuitcaseProperty scales them back, so the
 * two calls should be paired.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class ChestDisplay : MonoBehaviour
{
#region Attributes
    #region Config
    [Header("Config")]
    [SerializeField]
    private int id = 0;

    [SerializeField]
    private bool isSuitCase = false;

    [SerializeField]
    private bool isFirstOpenAnimationSpecial = false;
    #endregion

    #region Chest State
    [Header("Chest State")]
    [SerializeField]
    private GameObject clipClose = null;
    [SerializeField]
    private GameObject clipOpen = null;
    [SerializeField]
    private GameObject normalClose = null;
    [SerializeField]
    private GameObject normalOpen = null;
    #endregion

    #region Animation
    [Header("Animation")]
    [SerializeField]
    private Animator animatorNormalChest = null;
    [SerializeField]
    private Animator animatorClipChest = null;
    [SerializeField]
    private Transform clipOpenChestTop = null;
    [SerializeField]
    private Transform normalCloseChestTop = null;
    [SerializeField]
    private Transform openState = null;
    [SerializeField]
    private Transform closeState = null;
    #endregion

    #region Misc
    [Header("Misc")]
    [SerializeField]
    private GameObject decoration_NC = null;
    [SerializeField]
    private Transform rewardCountLocation = null;
    #endregion
#endregion

#region Properties
    public int ID{get{return id;}}
    public Transform RewardCountLocation{get{return rewardCountLocation;}}
    public bool IsSuitCase{get{return isSuitCase;}}
    public bool IsFirstOpenAnimationSpecial {get{return isFirstOpenAnimationSpecial;}}
#endregion

#region Animation
    public void SetChestState(ChestState chestState)
    {
        // Each model is active only when its state is the one passed in, so exactly one stays
        // visible. A value that matches none of the four hides them all.
        clipOpen.SetActive(chestState == ChestState.ClipOpen);
        clipClose.SetActive(chestState == ChestState.ClipClose);
        normalOpen.SetActive(chestState == ChestState.NormalOpen);
        normalClose.SetActive(chestState == ChestState.NormalClose);

        if(chestState == ChestState.ClipOpen)
        {
            // The lid is snapped to the closed rotation first, so the 0.5-second OutBounce tween
            // always swings from closed to open, even if the lid was left open before.
            clipOpenChestTop.localRotation = closeState.localRotation;
            clipOpenChestTop.DOLocalRotate(openState.localRotation.eulerAngles, 0.50f, RotateMode.Fast).SetEase(Ease.OutBounce);
        }
    }

    /// <summary>
    /// Suitcase has a perspective display issue when attach it to GUIobject.
    /// If not fix, the model will have a strong perspective effect that wrong.
    /// </summary>
    public void PrepareSuitcaseForPerspectiveDisplay()
    {
        if(!isSuitCase)
            return;
        
        // All four state models get the same scale, so switching state afterwards keeps the size
        // consistent. ResetSuitcaseProperty puts them back at 220.
        clipOpen.transform.localScale = Vector3.one * 640f;
        clipClose.transform.localScale = Vector3.one * 640f;
        normalOpen.transform.localScale = Vector3.one * 640f;
        normalClose.transform.localScale = Vector3.one * 640f;
    }

    public void ResetSuitcaseProperty()
    {
        if(!isSuitCase)
            return;

        clipOpen.transform.localScale = Vector3.one * 220f;
        clipClose.transform.localScale = Vector3.one * 220f;
        normalOpen.transform.localScale = Vector3.one * 220f;
        normalClose.transform.localScale = Vector3.one * 220f;
    }
#endregion

    [ContextMenu("Debug Open Chest")]
    public void PlayOpenChestAnimation_Normal()
    {
        // The normal open shows the decoration, the special open hides it, and Reset shows it
        // again. Suitcases never touch it.
        if (!isSuitCase && decoration_NC != null)
        {
            decoration_NC.gameObject.SetActive(true);
        }

        // Calling Play for the state the animator is already in does not restart it, so in that
        // case the restart goes through DelayOpenChest.
        if (animatorNormalChest.GetCurrentAnimatorStateInfo(0).IsName("Open_01"))
        {
            StartCoroutine(DelayOpenChest("Open_01"));
        }
        else
        {
            animatorNormalChest.Play("Open_01");
        }
    }

    public void PlayOpenChestAnimation_Special()
    {
        if (!isSuitCase && decoration_NC != null)
        {
            decoration_NC.gameObject.SetActive(false);
        }

        if(animatorNormalChest.GetCurrentAnimatorStateInfo(0).IsName("Open_02"))
        {
            StartCoroutine(DelayOpenChest("Open_02"));
        }
        else
        {
            animatorNormalChest.Play("Open_02");
        }
    }

    /// <summary>
    /// Playing "Idle_DoNothing" and waiting one frame takes the animator out of the open state. The
    /// second Play then starts the open animation from its beginning.
    /// </summary>
    IEnumerator DelayOpenChest(string openAnimationName)
    {
        animatorNormalChest.Play("Idle_DoNothing");
        yield return null;
        animatorNormalChest.Play(openAnimationName);
    }

    public void PlayChestAppearAnimation()
    {
        animatorNormalChest.Play("Appear");
    }

    public void PlayCompleteChestAnimation()
    {
        // Only the first animator whose object is active in the hierarchy is driven, and the clip
        // chest is checked first. If neither is active, nothing plays.
        if (animatorClipChest.gameObject.activeInHierarchy)
        {
            animatorClipChest.Play("Idle_Complete");
        }
        else if (animatorNormalChest.gameObject.activeInHierarchy)
        {
            animatorNormalChest.Play("Idle_Complete");
        }
    }

    [ContextMenu("Debug Chest In Progress Idle")]
    public void PlayInProgressChestAnimation()
    {
        if (animatorClipChest.gameObject.activeInHierarchy)
        {
            animatorClipChest.Play("Idle_InProgress");
        }
        else if (animatorNormalChest.gameObject.activeInHierarchy)
        {
            animatorNormalChest.Play("Idle_InProgress");
        }
    }

    public void Reset()
    {
        if (!isSuitCase && decoration_NC != null)
        {
            decoration_NC.gameObject.SetActive(true);
        }

        // Both animator roots are turned back to -180 degrees on Y, and the normal closed lid is
        // set to the closed rotation. Animator state is not changed here.
        animatorClipChest.transform.localEulerAngles = new Vector3(0, -180, 0);
        animatorNormalChest.transform.localEulerAngles = new Vector3(0, -180, 0);
        normalCloseChestTop.localRotation = closeState.localRotation;
    }

    [ContextMenu("Debug Reset Animation")]
    void ResetAnimation()
    {
        // Puts the clip animator at the end of Idle_Complete (normalized time 1). Update(1) then
        // applies that pose at once, before the animator switches to Idle_InProgress.
        animatorClipChest.Play("Idle_Complete", 0, 1);
        animatorClipChest.Update(1);

        animatorClipChest.Play("Idle_InProgress");
    }

    #region Scratch Off Animation
    public void PlayScratchOffAnimation(string stateName)
    {
        animatorNormalChest.Play(stateName);
    }

    public void ResetScratchOffAnimation()
    {
        // The array is empty when no clip is playing, and then nothing is reset. Otherwise the
        // "Reset" trigger is set and the first current clip is sampled at time 0, so the object
        // shows that clip's first-frame pose immediately.
        AnimationInfo[] _animationClipStates = animatorNormalChest.GetCurrentAnimationClipState(0);
        if(_animationClipStates.Length > 0)
        {
            animatorNormalChest.SetTrigger("Reset");
            animatorNormalChest.gameObject.SampleAnimation(_animationClipStates[0].clip, 0f);
        }
    }
    #endregion
}
