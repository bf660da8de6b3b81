/*
 * Keeps public tally counters for coins, prizes, drops, experience and shakes, and draws two
 * GUILayout debug panels from them. ShowDebugInfo draws a Toggle button and, when toggled on, a
 * scroll view listing play time and every counter. DrawGUI, gated by showDebugGUI, prints the FPS
 * display string and SystemInfo hardware facts. Both must run inside an OnGUI pass.
 */
using UnityEngine;

public class PerformanceTracker : Module<PerformanceTracker>
{
    private const int NumAveragedFrames = 30;
    private const float framerateUpdateFrequency = 8;
    /// <summary>
    /// 0.125 seconds, the reciprocal of framerateUpdateFrequency; the two are separate literals, so
    /// changing one does not change the other.
    /// </summary>
    private const float frameRateUpdateDelay = 1/8f;
    /// <summary>
    /// Holds NumAveragedFrames + 1 = 31 slots.
    /// </summary>
    static private  readonly float[] frameTimeCircleBuffer = new float[NumAveragedFrames+1];

    static int frameIndex = 0;
    static float timeOfNextFramerateUpdate = 0;

    public static float AverageFramerate { get; private set; }

    public static string AverageFramerateDisplayString { get; private set; }

    //统计相关
    public int coinDropCount = 0;//投币数量
    public int goldCoinCollectCount = 0;//金币收集数量
    public int coinShowerCount = 0;//金币雨触发数量
    public int coinWallCount = 0;//墙触发数量
    public int giantCoinCount = 0;//大金币触发数量
    public int giantCoinCollectCount = 0;//大金币收集数量

    public int silverCoinCreateCount = 0;//银币触发数量
    public int silverCoinCollectCount = 0;//银币收集数量

    public int prizeCreateCount = 0;//玩具数量
    public int prizeCollectCount = 0;//玩具收集数量

    public int specialOccurCount = 0;//特殊掉落触发数量
    public int mysteryBoxOccurCount = 0;//神秘礼盒触发数量
    public int cashOccurCount = 0;//现金掉落触发数量

    public int xpCount = 0;//增加经验值

    public int shakeSmallCount = 0;//小震动数量
    public int shakeMidCount = 0;//中震动数量
    public int shakeLargeCount = 0;//大震动数量

    public bool showDebugGUI = true;
    Vector2 scrollPosition;
    bool showDebugInfo = false;
    protected override bool Awake()
    {
        if (!base.Awake()) return false;
        return true;
    }

    void ShowDebugInfo()
    {
        // Fixed pixel rectangle at x 0, y 600, 500 by 500, not scaled to the screen; the EndArea
        // at the end of the method must pair with it.
        GUILayout.BeginArea(new Rect(0, 600, 500, 500));
        if (showDebugInfo)
        {
            // GUI.skin.box is the skin's shared style object, so the fontSize DrawGUI writes into
            // it also shows here.
            GUIStyle style = GUI.skin.box;
            // scrollPosition is kept in a field so the scroll offset survives between GUI passes.
            scrollPosition = GUILayout.BeginScrollView(scrollPosition, style, GUILayout.Width(250), GUILayout.Height(250));
            string str = $"游戏时长：{DateTimeUtilities.get_formatted_time_span(Time.realtimeSinceStartup)}\n投币数量：{coinDropCount}" +
                         $"\n金币收集数量：{goldCoinCollectCount}\n金币雨触发数量：{coinShowerCount}\n墙触发数量：{coinWallCount}\n大金币触发数量：{giantCoinCount}\n大金币收集数量：{giantCoinCollectCount}\n" +
                         $"\n银币触发数量：{silverCoinCreateCount}\n银币收集数量：{silverCoinCollectCount}\n" +
                         $"\n玩具掉落数量：{prizeCreateCount}\n玩具收集数量：{prizeCollectCount}\n" +
                         $"\n特殊掉落触发次数：{specialOccurCount}\n神秘礼盒触发次数：{mysteryBoxOccurCount}\n现金掉落触发次数：{cashOccurCount}" +
                         $"\n\n获得经验值：{xpCount}\n\nShake1使用次数：{shakeSmallCount}\nShake2使用次数：{shakeMidCount}\nShake3使用次数：{shakeLargeCount}";
            GUILayout.Label(str);
            GUILayout.EndScrollView();
        }
        else
        {
            // Reserves the same 250 pixels as the scroll view so the Toggle button stays in place
            // when the list is hidden.
            GUILayout.Space(250);
        }
        //开启隐藏button
        if (GUILayout.Button("Toggle", GUILayout.Width(100), GUILayout.Height(30)))
        {
            showDebugInfo = !showDebugInfo;
        }
        GUILayout.EndArea();
    }
    private void DrawGUI()
    {
        if (!showDebugGUI)
            return;
        var width = Screen.width;
        var height = Screen.height;
        GUIStyle style = GUI.skin.box;
        // Box font scales with screen height against a 480 pixel base: a height of 1080 gives 12 *
        // 1080 / 480 = 27.
        style.fontSize = (int)(12.0f*height/480.0f);
        GUILayout.Label("FPS: " + AverageFramerateDisplayString);
        GUILayout.Label("shaderLevel: " + SystemInfo.graphicsShaderLevel + " vram: " + SystemInfo.graphicsMemorySize + " cpus: " + SystemInfo.processorCount + " systemMemory: " + SystemInfo.systemMemorySize + " MRTs: "+ SystemInfo.supportedRenderTargetCount);
    }
}
