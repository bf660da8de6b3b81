using AK;
using UnityEngine;

/// <summary>
/// The Coin Tower Door animation controller
/// </summary>
public class CoinTowerDoor : MonoBehaviour
{
    /// <summary>
    /// The Animator On Door Frame
    /// </summary>
    [Header("Coin Tower Door")]
    [SerializeField]
    Animator doorAnimator;

    /// <summary>
    /// The Animator should play when bonus appears
    /// </summary>
    [SerializeField]
    Animator doorDecorationAnimator;

    /// <summary>
    /// The Colliders should be enabled when bonus appears
    /// </summary>
    [SerializeField]
    Collider[] doorColliders;

    /// <summary>
    /// Initllize the fields in coin tower door
    /// </summary>
    public void Initialize()
    {
        doorAnimator.gameObject.SetActive(true);
    }

    /// <summary>
    /// Open animation of Coin Tower Door
    /// </summary>
    public void OpenCoinTowerDoor()
    {
        // Decorations start 0.4 seconds after the door animation. Colliders are enabled
        // immediately.
        doorAnimator.Play("Open");
        AK.Timer.Register(0.4f, PlayDoorDecorationAnimation);
        doorDecorationAnimator.enabled = true;
        for(int i = 0; i < doorColliders.Length; i++)
        {
            doorColliders[i].enabled = true;
        }
    }

    /// <summary>
    /// Play animation on door decorations
    /// </summary>
    void PlayDoorDecorationAnimation()
    {
        doorDecorationAnimator.Play("ON");
    }

    /// <summary>
    /// Reset all the door related animation and fields
    /// </summary>
    public void ResetTowerDoor()
    {
        // Calling Play("Default") and then Play("Open") in the same call leaves the last request
        // in effect.
        doorAnimator.Play("Default");
        // force skip to open animation of door
        doorAnimator.Play("Open", 0);
        doorDecorationAnimator.Play("OFF");
        // Colliders stay disabled until the next OpenCoinTowerDoor.
        for (int i = 0; i < doorColliders.Length; i++)
        {
            doorColliders[i].enabled = false;
        }
    }
}
