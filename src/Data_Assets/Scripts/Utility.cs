/*
 * Builds asset paths and names by formatting a value into fixed templates. Theme 3 gives
 * "theme_machineBody_3", and the asset name "x" gives "MachineTheme/x". The theme getters differ
 * only in prefix, so all names for one theme end in the same numeric ID.
 */
using UnityEngine;
using GameFramework;

#region Utility
public static class AssetUtility
{
    public static string GetMachineThemeAsset(string assetName)
    {
        return GameFramework.Utility.Text.Format("MachineTheme/{0}", assetName);
    }

    public static string GetMachineBodyAssetName(int themeID)
    {
        return GameFramework.Utility.Text.Format("theme_machineBody_{0}", themeID);
    }

    public static string GetMachinePlowAssetName(int themeID)
    {
        return GameFramework.Utility.Text.Format("theme_machinePlow_{0}", themeID);
    }

    public static string GetMachineWallAssetName(int themeID)
    {
        return GameFramework.Utility.Text.Format("theme_machineWall_{0}", themeID);
    }

    public static string GetMachineIndicatorTextureName(int themeID)
    {
        return GameFramework.Utility.Text.Format("theme_machineIndicatorTexture_{0}", themeID);
    }

    public static string GetMachineJackportFXAssetName(int themeID)
    {
        return GameFramework.Utility.Text.Format("theme_jackportFX_{0}", themeID);
    }
}
#endregion
