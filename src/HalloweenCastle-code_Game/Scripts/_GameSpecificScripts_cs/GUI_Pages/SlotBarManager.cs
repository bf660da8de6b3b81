using System;
using System.Collections;
using UnityEngine;

// One reel of SlotMachinePage: spins through its symbols, stops on the result symbol and reports the stop to the page.
public class SlotBarManager : MonoBehaviour
{
    [SerializeField]
    private SlotMachinePage slotMachinePage;

    [SerializeField]
    private Transform symbolContainer;

    // symbols passed per second while spinning
    [SerializeField]
    private float spinSpeed = 20f;

    // shortest stop when the page has no clip for the end animation
    [SerializeField]
    private float minStopDuration = 0.5f;

    private GameObject[] symbolObjects;
    private int currentSymbolIndex;
    private float spinPosition;
    private bool isSpinning;
    private bool spinPending;
    private Coroutine startSpinRoutine;
    private Action onSpinStarted;

    public int ResultSymbolIndex { get; private set; }

    // 0, 1, 2 for _slotBar1, _slotBar2, _slotBar3 (the ids SlotMachinePage.SlotBarAnimComplete expects)
    private int BarID
    {
        get
        {
            if (slotMachinePage._slotBar1 == this) return 0;
            if (slotMachinePage._slotBar2 == this) return 1;
            return 2;
        }
    }

    public void SetUpSymbols(int[] symbols, SlotBarHelperBase helper)
    {
        symbolObjects = new GameObject[symbols.Length];
        for (int i = 0; i < symbols.Length; i++)
        {
            symbolObjects[i] = helper.CreateSymbol(slotMachinePage.GetSlotSymbol((SlotSymbol)symbols[i], false), symbolContainer);
        }

        SetSymbolByIndex(0);
    }

    public void SetSymbolByIndex(int index)
    {
        currentSymbolIndex = index;
        for (int i = 0; i < symbolObjects.Length; i++)
        {
            symbolObjects[i].SetActive(i == index);
        }
    }

    public void SetResultSymbol(int index)
    {
        ResultSymbolIndex = index;
    }

    /// <summary>Starts spinning after delay seconds; onSpinStarted is called when the reel starts.</summary>
    public void ActivateSpin(float delay, Action onSpinStarted)
    {
        this.onSpinStarted = onSpinStarted;
        spinPending = true;
        startSpinRoutine = StartCoroutine(StartSpinAfterDelay(delay));
    }

    private IEnumerator StartSpinAfterDelay(float delay)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }

        BeginSpin();
    }

    private void BeginSpin()
    {
        spinPending = false;
        isSpinning = true;
        spinPosition = currentSymbolIndex;

        Action started = onSpinStarted;
        onSpinStarted = null;
        if (started != null)
        {
            started();
        }
    }

    private void Update()
    {
        if (!isSpinning)
            return;

        spinPosition += spinSpeed * Time.deltaTime;
        SetSymbolByIndex((int)spinPosition % symbolObjects.Length);
    }

    /// <summary>Stops on the result symbol; when the end animation is over the page is told this reel stopped.</summary>
    public void EndSpin(string endAnimationName)
    {
        // the result came before the delayed start of this reel
        if (spinPending)
        {
            StopCoroutine(startSpinRoutine);
            BeginSpin();
        }

        isSpinning = false;
        SetSymbolByIndex(ResultSymbolIndex);

        float duration = Mathf.Max(slotMachinePage.GetSlotBarAnimationLength(endAnimationName), minStopDuration);
        StartCoroutine(ReportStopAfter(duration));
    }

    private IEnumerator ReportStopAfter(float duration)
    {
        yield return new WaitForSeconds(duration);

        slotMachinePage.SlotBarAnimComplete(BarID);
    }
}
