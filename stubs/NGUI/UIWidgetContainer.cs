// Stand-in for NGUI's UIWidgetContainer (Tasharen NGUI, not available here): base of buttons, grids, tables and progress bars.
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}
