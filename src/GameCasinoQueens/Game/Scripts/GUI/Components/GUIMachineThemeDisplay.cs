/*
 * Plain helper class that looks up three components on a UI GameObject by slot index in its
 * ComponentAutoBindTool: the texture at 0, the lock transform at 1 and the unlock label at 2. It
 * then paints a machine theme with the current machine's drawing for it, its required level and
 * the lock's visibility. Initialize must run before UpdateDisplay.
 */
using UnityEngine;

public class GUIMachineThemeDisplay
{
    private UITexture m_Tex_Theme;

    private Transform m_Trans_Lock;
    private UILabel m_Label_UnlockLevel;

    public void Initialize(GameObject target)
    {
        GetBindComponents(target);
    }

    private void GetBindComponents(GameObject go)
    {
        ComponentAutoBindTool uIDataBinderTool = go.GetComponent<ComponentAutoBindTool>();
        m_Tex_Theme = uIDataBinderTool.GetBindComponent<UITexture>(0);

        m_Trans_Lock = uIDataBinderTool.GetBindComponent<Transform>(1);
        m_Label_UnlockLevel = uIDataBinderTool.GetBindComponent<UILabel>(2);
    }


    public void UpdateDisplay(MachineThemeData machineTheme, bool isLocked)
    {
        m_Tex_Theme.mainTexture = MachineManager.CurrentMachine.GetThemeDrawing(machineTheme.id);
        // The required-level text is written whether or not the theme is locked; only the lock
        // transform's visibility changes.
        m_Label_UnlockLevel.text = GameFramework.Utility.Text.Format("Required level {0}", machineTheme.unlock_level);

        m_Trans_Lock.gameObject.SetActive(isLocked);
    }
}
