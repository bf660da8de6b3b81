using UnityEngine;

// On a 3D model shown in a GUI scroll view: switches its renderers between the normal and the clipping material.
public class ClipController : MonoBehaviour
{
    [SerializeField]
    private Renderer[] renderers;

    [SerializeField]
    private Material normalMaterial;

    [SerializeField]
    private Material clipMaterial;

    public bool IsClipped { get; private set; }

    public void SetState(bool clip)
    {
        IsClipped = clip;
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].material = clip ? clipMaterial : normalMaterial;
        }
    }

    public void SetClipRange(Vector4 clipRange)
    {
        if (IsClipped)
        {
            ModelClip.ApplyClipRange(clipMaterial, clipRange);
        }
    }
}
