using UnityEngine;

// One badge piece on a theme board of BadgeThemeDialog: its clipped 3D model and how many were collected.
public class GUIBadgePiece : MonoBehaviour
{
    [SerializeField]
    private GUIModelClip modelClip;

    [SerializeField]
    private UILabel label_Count;

    [SerializeField]
    private GameObject go_NotCollected;

    [SerializeField]
    private GameObject go_NewBadge;

    private BadgePiece badgePiece;

    public void Initialize(BadgePiece piece, Shader clipShader, Vector4 clipRange)
    {
        badgePiece = piece;

        // the visual of a badge item is its first child (see BadgePiece.collect_item)
        GameObject visual = piece.create_item(true).transform.GetChild(0).gameObject;
        GameObject model = modelClip.Initialize(visual, clipShader);
        ModelClip.ApplyClipRange(model.GetComponent<MeshRenderer>().material, clipRange);
    }

    public void Actuate()
    {
        int count = badgePiece.NumCollected;
        label_Count.text = string.Format("x{0}", count);
        go_NotCollected.SetActive(count <= 0);
        go_NewBadge.SetActive(badgePiece.ShowNewBadge);
    }
}
