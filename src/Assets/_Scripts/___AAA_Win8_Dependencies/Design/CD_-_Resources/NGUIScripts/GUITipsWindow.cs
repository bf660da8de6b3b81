/*
 * Expands a tips panel vertically when its button is pressed and collapses it when the input block
 * is clicked. The block is shown only while the panel is open.
 */
using UnityEngine;
using DG.Tweening;

public class GUITipsWindow : MonoBehaviour
{
    [SerializeField]
    private UIButton tipsButton;
    [SerializeField]
    private UIButton inputBlock;
    [SerializeField]
    private Transform tipsWindow;

    void Start()
    {
        EventDelegate.Add(tipsButton.onClick, OnTipsButtonClick);
        EventDelegate.Add(inputBlock.onClick, OnInputBlockClick);
    }

    /// <summary>
    /// Starts with the panel flattened to zero height and the block hidden.
    /// </summary>
    public void Actuate()
    {
        gameObject.SetActive(true);
        inputBlock.gameObject.SetActive(false);
        tipsWindow.transform.localScale = new Vector3(1, 0, 1);
    }

    private void OnTipsButtonClick()
    {
        tipsWindow.DOScaleY(1, 0.3f).SetEase(Ease.OutBack);
        inputBlock.gameObject.SetActive(true);
    }

    private void OnInputBlockClick()
    {
        tipsWindow.DOScaleY(0, 0.3f).SetEase(Ease.InBack);
        inputBlock.gameObject.SetActive(false);
    }

}
