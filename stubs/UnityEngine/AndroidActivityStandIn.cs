// Stand-in for the game's Android activity and the ad, billing, analytics and notification SDKs behind it
// (reached through AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity")).
using System;

namespace UnityEngine
{
    public sealed class AndroidActivityStandIn : AndroidJavaObject
    {
        // When true, a billing request is paid (OnPurchaseSuccess on a later frame). Only a test's own code sets it:
        // no command, setting or environment variable reaches it. Default: purchases stay unpaid.
        public static bool PayPurchases;

        // Frames between a request and its callback (as UnitySendMessage arrives on a later frame).
        public static int CallbackFrames = 3;

        // After a rewarded video is shown, the ad SDK loads the next one: no video is ready for this long (game seconds),
        // then VideoAdsReadyCallBack arrives.
        public static float VideoLoadSeconds = 30f;
        float m_VideoReadyTime;

        // The activity shows a fake loading screen at its start for this long (seconds): internalGetTimeLeft answers its
        // time left (ms), below 0 once it is over.
        const float FakeLoadingSeconds = 2f;

        internal static readonly AndroidActivityStandIn Current = new AndroidActivityStandIn();

        // The activity keeps the notification setting in the app's storage (here beside the PlayerPrefs), across restarts.
        const string NotificationKey = "[Android] NotificationOn";
        bool m_AdsFree;

        AndroidActivityStandIn() : base("com.unity3d.player.UnityPlayerActivity") { }

        protected override object OnCall(string methodName, object[] args, Type returnType)
        {
            string arg0 = args != null && args.Length > 0 && args[0] != null ? Convert.ToString(args[0], System.Globalization.CultureInfo.InvariantCulture) : null;
            switch (methodName)
            {
                case "internalIsVideoAdsReady":
                    return Time.realtimeSinceStartup >= m_VideoReadyTime;
                case "internalShowInterstitialAdsReady":
                case "getFirstTimeInstallState":
                case "CheckNetworkAccess":
                    return true;
                case "internalShowVideoAds":
                    Debug.Log("[Android] internalShowVideoAds(): rewarded video shown, watched to the end");
                    EngineHost.SendMessageLater(CallbackFrames, "Platform", "VideoAdsClosedCallBack", "video");
                    m_VideoReadyTime = Time.realtimeSinceStartup + VideoLoadSeconds;
                    EngineHost.SendMessageLater(Mathf.CeilToInt(VideoLoadSeconds / EngineHost.FrameStep), "Platform", "VideoAdsReadyCallBack", "video");
                    return null;
                case "internalShowAdsInterstitial":
                    Debug.Log("[Android] internalShowAdsInterstitial(): interstitial shown and closed");
                    EngineHost.SendMessageLater(CallbackFrames, "Platform", "InterstitialAdClosedCallBack", null, SendMessageOptions.DontRequireReceiver);
                    return null;
                case "internalBilling":
                    if (PayPurchases)
                    {
                        Debug.Log("[Android] billing sku=" + arg0 + ": paid");
                        EngineHost.SendMessageLater(CallbackFrames, "Platform", "OnPurchaseSuccess", arg0);
                    }
                    else Debug.Log("[Android] billing sku=" + arg0 + ": not paid");
                    return null;
                case "internalIsAdsFree":
                    return m_AdsFree;
                case "setAdsFree":
                    m_AdsFree = args != null && args.Length > 0 && args[0] is bool && (bool)args[0];
                    break;
                case "internalGetServerTime":
                    return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                case "internalGetTimeLeft":
                    return (long)((FakeLoadingSeconds - Time.realtimeSinceStartup) * 1000);
                case "internalGetABTestType":
                    return 0;
                case "getModel":
                    return "StandIn";
                case "getPhoneMemory":
                    return 4096L;
                case "getAPILevel":
                    return 30;
                case "isNotificationOn":
                    return PlayerPrefs.GetInt(NotificationKey, 1) == 1;
                case "setNotificationStatus":
                    PlayerPrefs.SetInt(NotificationKey, args != null && args.Length > 0 && args[0] is bool && (bool)args[0] ? 1 : 0);
                    break;
            }
            Debug.Log("[Android] " + methodName + "(" + FormatArgs(args) + ")");
            return null;
        }
    }
}
