using UnityEngine;

public class PlatformsHardware : MonoBehaviour
{
    public const string editorPlatformOverrideKey = "editorPlatformOverride";

    private static bool s_platform_calculated = false;

    static private PlatformHardware s_calculated_platform = PlatformHardware.Android; // default to generic android

    public static bool IsAmazon
    {
        get
        {
            return false;

        }
    }

    public static bool IsAmazonUnlocked { get { return false; } }
    public static bool IsiOS
    {
        get
        {
            return platform == PlatformHardware.iPad
                || platform == PlatformHardware.iPhone
                || platform == PlatformHardware.iPadRetina
                || platform == PlatformHardware.iPhoneRetina;
        }
    }

    public static bool IsVanilla
    {
        get
        {
            return true;
        }
    }

    public static bool IsPirates
    {
        get
        {
#if PIRATES
            return true;
#else
            return false;
#endif
        }
    }

    public static bool IsJackpot
    {
        get
        {
#if JACKPOT
            return true;
#else
            return false;
#endif
        }
    }

    public static bool IsHaunted
    {
        get
        {
#if HAUNTED
            return true;
#else
            return false;
#endif
        }
    }

    public static PlatformHardware platform
    {
        get
        {
            if (!s_platform_calculated)
            {
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    if (AspectRatios.GetAspectRatio() == MPTKAspectRatio.a_2_x_3
                        || AspectRatios.GetAspectRatio() == MPTKAspectRatio.a_9_x_16)
                    {
                        s_calculated_platform = PlatformHardware.iPhone;
                    }
                    else if (AspectRatios.GetAspectRatio() == MPTKAspectRatio.a_3_x_4)
                    {
                        s_calculated_platform = PlatformHardware.iPad;
                    }
                    else
                    {
                        s_calculated_platform = PlatformHardware.iPhone;
                    }


                }
                else if (Application.platform == RuntimePlatform.Android)
                {
                    s_calculated_platform = PlatformHardware.Android;
                }
                else
                {
                    s_calculated_platform = PlatformHardware.Standalone;

                }
                s_platform_calculated = true;
            }

            return s_calculated_platform;
        }
    }


    public static bool IsPlatformAspectBased(string plat)
    {
        return ((platform == PlatformHardware.iPhone && AspectRatios.GetAspectRatio() == MPTKAspectRatio.a_9_x_16) || // Currently this is based on aspect ratio for iPhone
                plat == PlatformHardware.Standalone.ToString() ||
                plat == PlatformHardware.Android.ToString() ||
                plat == PlatformHardware.FlashPlayer.ToString() ||
                plat == PlatformHardware.NaCl.ToString());
    }
}
