/*
 * Runs the loading screen. It sizes the background widgets to the screen, counts the progress bar
 * up to 100 from a saved starting percent one step per frame, then hides itself and hands control
 * to the game. The escape button stays locked until OnLoadingComplete, which also sets IsComplete
 * and raises onLoadingCompleteEvent.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System;

public class LoadingCosmetic : MonoBehaviour
{
    [SerializeField]
    private UIProgressBar loadingBar;
    [SerializeField]
    private UILabel loadingProgress;
    [SerializeField]
    private UIWidget[] uniformScaleObject;

    [SerializeField]
    private UIRoot uiroot;
    private UIPanel panel;

    /// <summary>
    /// The design resolution that the background widgets are scaled from.
    /// </summary>
    [SerializeField]
    private int cDesignWidth = 720;
    [SerializeField]
    private int cDesignHeight = 1280;

    /// <summary>
    /// Set by AdaptiveBackgroundSprite; it stays 1 unless the screen exceeds the design size in
    /// either dimension.
    /// </summary>
    public float ScaleFactor
    {
        get;
        private set;
    }

    public bool IsComplete
    {
        get;
        private set;
    }

    private void Start()
    {
        this.panel = this.GetComponent<UIPanel>();
        this.AdaptiveBackgroundSprite();
        this.StartCoroutine(this.LoadNormalScene(PlayerPrefs.GetFloat("LoadingPercent", 0f)));
        GUIManager.LockEscapeButton = true;
    }

    /// <summary>
    /// The saved value is a fraction from 0 to 1; for example, 0.35 starts the count at 35 and
    /// takes 65 frames to reach 100.
    /// </summary>
    IEnumerator LoadNormalScene(float startPercent = 0)
    {
        int startProgress = (int)(startPercent * 100);
        int displayProgress = startProgress;
        int toProgress = 100;
        while (displayProgress < toProgress)
        {
            ++displayProgress;
            this.SetProgress(displayProgress);
            yield return null;
        }

        // Returning players get a 0.3 s fade out before completion, plus a welcome back dialog
        // showing the offline regen amount. New players complete at once.
        if (!StateScript.IsNewPlayer)
        {
            DOTween.To(() => { return panel.alpha; }, x => panel.alpha = x, 0, 0.3f).OnComplete(OnLoadingComplete);
            int regenAmount = RegenManager.Instance.handle_offline_item_regen(1, false);
            GUIManager.WelcomeBackDialog.Show(regenAmount);
        }
        else
        {
            OnLoadingComplete();
        }
    }

    private void OnLoadingComplete()
    {
        this.gameObject.SetActive(false);
        Platform.ShowAdsBanner();
        AppMain.Instance.SetBGMState(SavedDataManager.playerSave.musicON);

        GUIManager.LockEscapeButton = false;

        this.IsComplete = true;

        if (onLoadingCompleteEvent != null)
        {
            onLoadingCompleteEvent();
        }
    }

    private void SetProgress(int progress)
    {
        this.loadingBar.value = progress * 0.01f;
        this.loadingProgress.text = progress.ToString() + " %";
    }

    /// <summary>
    /// The screen size is first converted to UI units with the root's pixel size adjustment.
    /// ScaleWidth holds the height ratio and ScaleHeight holds the width ratio.
    /// </summary>
    private void AdaptiveBackgroundSprite()
    {
        float ScreenHeight = Screen.height * this.uiroot.pixelSizeAdjustment;
        float ScreenWidth = Screen.width * this.uiroot.pixelSizeAdjustment;

        float ScaleWidth = ScreenHeight / cDesignHeight;
        float ScaleHeight = ScreenWidth / cDesignWidth;

        int adaptivewidth = 0;
        int adaptiveheight = 0;

        this.ScaleFactor = 1;
        // When either dimension exceeds the design, the larger ratio is used so the widgets cover
        // the screen; otherwise the smaller ratio is used so they fit. Example: 800 by 1280 units
        // gives ratios of 1 and about 1.11, so 1.11 is picked and the widgets are sized to 804 by
        // 1424.
        if (ScreenWidth >= cDesignWidth || ScreenHeight >= cDesignHeight)
        {
            //如果屏幕尺寸比设计尺寸大，调整子物体适应屏幕
            if (ScaleWidth <= ScaleHeight)
            {
                ScaleFactor = ScaleHeight;
                adaptiveheight = Mathf.RoundToInt(cDesignHeight * ScaleHeight);
                adaptivewidth = Mathf.RoundToInt(cDesignWidth * ScaleHeight);
            }
            else
            {
                ScaleFactor = ScaleWidth;
                adaptiveheight = Mathf.RoundToInt(cDesignHeight * ScaleWidth);
                adaptivewidth = Mathf.RoundToInt(cDesignWidth * ScaleWidth);
            }
        }
        else
        {
			//如果屏幕尺寸比设计尺寸小，以横向为准按比例缩小
            if (ScaleWidth <= ScaleHeight)
            {
                adaptiveheight = Mathf.RoundToInt(cDesignHeight * ScaleWidth);
                adaptivewidth = Mathf.RoundToInt(cDesignWidth * ScaleWidth);
            }
            else
            {
                adaptiveheight = Mathf.RoundToInt(cDesignHeight * ScaleHeight);
                adaptivewidth = Mathf.RoundToInt(cDesignWidth * ScaleHeight);
            }
        }

        for (int i = 0; i < this.uniformScaleObject.Length; i++)
        {
            this.uniformScaleObject[i].SetDimensions(adaptivewidth + 4, adaptiveheight + 2);
        }
    }

    public static event Action onLoadingCompleteEvent;
}
