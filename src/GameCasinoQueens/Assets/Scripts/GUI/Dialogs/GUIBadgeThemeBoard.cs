/*
 * Builds a grid of badge-piece widgets, one for each piece in the theme. The template itself
 * serves as the first widget, and clones added under the grid serve the rest. Every widget is
 * initialized with the same clip shader and range. Actuate forwards to every widget in list order.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIBadgeThemeBoard : MonoBehaviour
{
    [SerializeField] GUIBadgePiece badgePieceTemplate;
    [SerializeField] UIGrid grid;
    List<GUIBadgePiece> badgePieces;

    public void Initialize(BadgeTheme badgeTheme, Shader clipShader, Vector4 clipRange)
    {
        badgePieces = new List<GUIBadgePiece>();

        badgePieces.Add(badgePieceTemplate);

        // Clones are made before the template receives piece 0, so each copy starts from the
        // template's uninitialized state. An empty piece list fails at index 0 below.
        for(int i = 1;i < badgeTheme.AllBadgePiece.Count;i++)
        {
            GUIBadgePiece cloned = NGUITools.AddChild(grid.gameObject, badgePieceTemplate.gameObject).GetComponent<GUIBadgePiece>();

            cloned.Initialize(badgeTheme.AllBadgePiece[i], clipShader, clipRange);
            badgePieces.Add(cloned);
        }

        badgePieceTemplate.Initialize(badgeTheme.AllBadgePiece[0], clipShader, clipRange);

        // Asks the grid to lay out the newly added children.
        grid.repositionNow = true;
    }

    public void Actuate()
    {
        for(int i = 0;i < badgePieces.Count;i++)
        {
            badgePieces[i].Actuate();
        }
    }
}
