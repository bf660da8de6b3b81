/*
 * Runs a loading screen. On start it resizes the listed widgets to fit the screen and begins
 * loading the "Main" scene in the background. It then raises the shown percent by one each frame,
 * up to a random target. When destroyed, it saves the shown percent as a fraction in PlayerPrefs
 * under "LoadingPercent".
 */
using UnityEngine;
using System.Collections;

//加载场景控制类
public class Loading : MonoBehaviour
{
    [SerializeField]
    private UIProgressBar loadingBar;
    //游戏场景加载进度
    [SerializeField]
    private UILabel loadingProgress;

    //设计分辨率宽度
    [SerializeField]
    private int cDesignWidth = 720;
    //设计分辨率高度
    [SerializeField]
    private int cDesignHeight = 1280;
    [SerializeField]
    private UIWidget[] uniformScaleObject;
    [SerializeField]
    private UIRoot uiroot;

    /// <summary>
    /// Whole percent currently shown, shared by the coroutine and OnDestroy.
    /// </summary>
    private int displayProgress;

    void Start()
    {
        AdaptiveBackgroundSprite();
        StartCoroutine(LoadNormalScene("Main"));
    }

    void OnDestroy()
    {
        // Stored as a fraction, so 75 is saved as 0.75.
        PlayerPrefs.SetFloat("LoadingPercent", displayProgress / 100f);
    }

    //加载普通场景逻辑
    IEnumerator LoadNormalScene(string sceneName, float startPercent = 0)
    {
        //异步加载游戏主场景
        Application.LoadLevelAsync(sceneName);
        // startPercent is a fraction, so 0.25 starts the bar at 25.
        int startProgress = (int)(startPercent * 100);
        displayProgress = startProgress;
        // The integer overload of Random.Range excludes its maximum, so the target is 60 to 90.
        int toProgress = UnityEngine.Random.Range(60, 91);
        int loadFrame = UnityEngine.Random.Range(30, 40);

        // This moves one percent per frame. If the start is already at or above the target, the
        // bar is never updated.
        while (displayProgress < toProgress)
        {
            displayProgress++;
            SetProgress(displayProgress);
            //这里不可以使用 yield return new WaitForEndOfFrame();
            yield return null;
        }
    }

    void SetProgress(int progress)
    {
        // Maps the percent to the bar's 0–1 range, so 45 gives 0.45 and "45 %".
        loadingBar.value = progress * 0.01f;
        loadingProgress.text = progress.ToString() + " %";
    }

    //根据屏幕分辨率调整UI的大小使之能够自适应
    void AdaptiveBackgroundSprite()
    {
        // Converts screen pixels into the UIRoot's units before comparing them with the design
        // size.
        float screenHeight = Screen.height * uiroot.pixelSizeAdjustment;
        float screenWidth = Screen.width * (uiroot.pixelSizeAdjustment);

        float screenRatioH = screenHeight / cDesignHeight;
        float screenRatioW = screenWidth / cDesignWidth;

        int targetHeight = 0;
        int targetWidth = 0;

        // Either axis over design scales by the larger ratio; otherwise by the smaller. For
        // 800x1280: ratios W 1.11 and H 1.0 give 800x1422. For 640x960: W 0.89 and H 0.75 give
        // 540x960.
        if (screenWidth >= cDesignWidth || screenHeight >= cDesignHeight)
        {
            //UI高度方向放大倍数小于宽度方向，高度方向充满屏幕，否则宽度方向充满屏幕
            //如果是iphone4以上手机，则高度超过设计高度，宽度小于设计宽度，高度方向需充满屏幕
            if (screenRatioH <= screenRatioW)
            {
                targetHeight = Mathf.RoundToInt(cDesignHeight * screenRatioW);
                targetWidth = Mathf.RoundToInt(cDesignWidth * screenRatioW);
            }
            else
            {
                targetHeight = Mathf.RoundToInt(cDesignHeight * screenRatioH);
                targetWidth = Mathf.RoundToInt(cDesignWidth * screenRatioH);
            }
        }
        else
        {
            //这种情况是小分辨率UI显示问题：例如屏幕分辨率是 640 960的情况，或三星手机的分辨率为 800 480的情况
            if (screenRatioH <= screenRatioW)
            {
                targetHeight = Mathf.RoundToInt(cDesignHeight * screenRatioH);
                targetWidth = Mathf.RoundToInt(cDesignWidth * screenRatioH);
            }
            else
            {
                targetHeight = Mathf.RoundToInt(cDesignHeight * screenRatioW);
                targetWidth = Mathf.RoundToInt(cDesignWidth * screenRatioW);
            }
        }

        //根据屏幕分辨率设置相应UI需要 放大或缩小的 尺寸，方便适配屏幕
        for (int i = 0; i < uniformScaleObject.Length; i++)
        {
            // Every widget gets the same size, 4 wider and 2 taller than computed.
            uniformScaleObject[i].SetDimensions(targetWidth + 4, targetHeight + 2);  //缩放背景，使之能够自适应各种分辨率
        }
    }


}
