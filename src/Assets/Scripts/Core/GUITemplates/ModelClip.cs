using UnityEngine;

// Clips the 3D models (chests, badges, prizes) that a page shows inside its scroll view to the view's panel area.
public class ModelClip : MonoBehaviour
{
    [SerializeField]
    private UIPanel clipPanel;

    /// <summary>World-space clip rectangle of the page's scroll panel: x, y = bottom left, z, w = top right.</summary>
    public Vector4 GetClipRange(ModelClipType type)
    {
        Vector3[] corners = clipPanel.worldCorners;
        return new Vector4(corners[0].x, corners[0].y, corners[2].x, corners[2].y);
    }

    /// <summary>Gives the current clip rectangle to every clipped model below this page.</summary>
    public void Clip(ModelClipType type)
    {
        Vector4 clipRange = GetClipRange(type);
        ClipController[] controllers = GetComponentsInChildren<ClipController>();
        for (int i = 0; i < controllers.Length; i++)
        {
            controllers[i].SetClipRange(clipRange);
        }
    }

    public static void ApplyClipRange(Material material, Vector4 clipRange)
    {
        material.SetFloat("_ClipMinX", clipRange.x);
        material.SetFloat("_ClipMinY", clipRange.y);
        material.SetFloat("_ClipMaxX", clipRange.z);
        material.SetFloat("_ClipMaxY", clipRange.w);
    }
}
