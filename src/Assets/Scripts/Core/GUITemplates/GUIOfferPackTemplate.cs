/*
 * Moves a pack dialog's purchase and close buttons onto this template's marker objects, sizing the
 * purchase widget to its marker, then runs a looping countdown label. Countdown ticks once per
 * second and restarts at duration on reaching zero, so it only stops when the coroutine is halted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUIOfferPackTemplate : MonoBehaviour
{
    [SerializeField]
    private UITexture purchaseButtonLocation;
    [SerializeField]
    private Transform closeButtonLocation;
    [SerializeField]
    private UILabel countdown;
    [SerializeField]
    private int duration;

    public void Actuate(UIWidget purchaseButton, UIButton closeButton, UIButtonScale buttonScale)
    {
        buttonScale.tweenTarget = purchaseButtonLocation.transform;
        purchaseButton.SetDimensions(purchaseButtonLocation.width, purchaseButtonLocation.height);
        purchaseButton.transform.position = purchaseButtonLocation.transform.position;
        closeButton.transform.position = closeButtonLocation.transform.position;
        StartCoroutine(Countdown());
    }

    private IEnumerator Countdown()
    {
        // The integer overload excludes the upper bound, so the first run starts between 60 and
        // duration - 1 seconds.
        int remainSeconds = UnityEngine.Random.Range(60, this.duration);
        this.countdown.text = GetFormatRemainTime(remainSeconds);

        while (remainSeconds > 0)
        {
            remainSeconds--;
            yield return new WaitForSeconds(1);
            this.countdown.text = GetFormatRemainTime(remainSeconds);

            if (remainSeconds == 0)
            {
                remainSeconds = this.duration;
            }
        }
    }

    /// <summary>
    /// Splits seconds into hh:mm:ss; e.g. 3725 gives 62 minutes and 5 seconds, then 1 hour 2
    /// minutes, so "01:02:05".
    /// </summary>
    private string GetFormatRemainTime(int remainSeconds)
    {
        int hours = 0;
        int mins = 0;
        int seconds = remainSeconds;

        if (seconds >= 60)
        {
            mins = seconds / 60;
            seconds = seconds % 60;
        }

        if (mins >= 60)
        {
            hours = mins / 60;
            mins = mins % 60;
        }

        return string.Format("{0:00}:{1:00}:{2:00}", hours, mins, seconds);
    }
}
