// Stand-in for NGUI's UIAtlas (Tasharen NGUI, not available here): a sprite atlas, referenced by name only.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
