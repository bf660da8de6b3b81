/*
 * Wraps one theme-selection button cloned from a template GameObject. Initialize pulls seven
 * components from the target's ComponentAutoBindTool by fixed index and fills the unlock label,
 * theme texture and title sprite from a MachineThemeData. It also hooks the button click, so a
 * click reports this item's index back through the stored callback. The owner then calls
 * UpdateDisplay to toggle the selected and lock markers, and CenterOn to bring the item into view.
 * Initialize must run first, because the other public methods use the bound fields.
 */
using UnityEngine;


/// <summary>
/// GUI machine theme item unit.
/// </summary>
public class GUIMachineThemeItem 
{	
	public GUIMachineThemeItem(){}
	
	private UIButton m_Btn_GUIThemeTemplate;
	private UICenterOnClickConstrain m_CenterOnClickConstrain_GUIThemeTemplate;
	private Transform m_Trans_Selected;
	private UITexture m_Tex_Theme;
	private Transform m_Trans_Lock;
	private UILabel m_Label_UnlockLevel;
	private UISprite m_Sprite_Title;

	/// <summary>
	/// Indexed by data.id - 1, so theme ids are 1-based: id 1 picks "scene_basic" and id 5 picks
	/// "scene_ocean", and an id outside 1..5 throws an index exception.
	/// </summary>
	private static string[] titleSpriteNames = new string[]{"scene_basic","scene_pirate","scene_castle","scene_chris","scene_ocean"};
	
	/// <summary>
	/// Indices 0 to 6 must match the binding order set on the target's ComponentAutoBindTool, since
	/// each slot is fetched as a specific component type.
	/// </summary>
	private void GetBindComponents(GameObject go)
	{
		ComponentAutoBindTool bindTool = go.GetComponent<ComponentAutoBindTool>();
		this.m_Btn_GUIThemeTemplate = bindTool.GetBindComponent<UIButton>(0);
		this.m_CenterOnClickConstrain_GUIThemeTemplate = bindTool.GetBindComponent<UICenterOnClickConstrain>(1);
		this.m_Trans_Selected = bindTool.GetBindComponent<Transform>(2);		
		this.m_Tex_Theme = bindTool.GetBindComponent<UITexture>(3);				
		this.m_Trans_Lock = bindTool.GetBindComponent<Transform>(4);
		this.m_Label_UnlockLevel = bindTool.GetBindComponent<UILabel>(5);
		this.m_Sprite_Title = bindTool.GetBindComponent<UISprite>(6);
	}
	
	//====================================
	// Variable field.Will used when update
	//====================================
	private GameObject m_Target;	
	/// <summary>
	/// Passed unchanged to m_ButtonClickAction on click, so the owner can tell which item was
	/// pressed.
	/// </summary>
	private int m_Index;
	private System.Action<int> m_ButtonClickAction;
	
	
	//=======================================================================================
	//															Initialize
	//=======================================================================================	
	/// <summary>
	/// Initialize the specified data, target, index and buttonClickAction.
	/// </summary>
	public void Initialize (MachineThemeData data,  GameObject target, int index,  System.Action<int> buttonClickAction)
	{
		this.GetBindComponents(target);
		
		this.m_Index = index;
		this.m_ButtonClickAction = buttonClickAction;
		
		this.m_Label_UnlockLevel.text = GameFramework.Utility.Text.Format("Required level {0}",data.unlock_level);
		
		Texture drawing = MachineManager.CurrentMachine.GetThemeDrawing(data.id);
		
		this.m_Tex_Theme.mainTexture = drawing;
		
		EventDelegate.Add(this.m_Btn_GUIThemeTemplate.onClick,this.OnButtonClickListener);
		m_Sprite_Title.spriteName=titleSpriteNames[data.id-1];
		// The new sprite name can have a different native size, so the widget is resized to match
		// it.
		m_Sprite_Title.MakePixelPerfect();
	}
	
	//=======================================================================================
	//															Update
	//=======================================================================================
	/// <summary>
	/// Updates the display.
	/// </summary>
	public void UpdateDisplay(bool isSelected,bool isLocked)
	{
		this.m_Trans_Selected.gameObject.SetActive(isSelected);
		this.m_Trans_Lock.gameObject.SetActive(isLocked);
	}
	
	//=======================================================================================
	//															Event
	//=======================================================================================	
	private void OnButtonClickListener()
	{
		// With no callback supplied, clicks are silently ignored.
		if(this.m_ButtonClickAction!=null)
		{
			this.m_ButtonClickAction.Invoke(this.m_Index);
		}
	}
	
	//=======================================================================================
	//															External Function
	//=======================================================================================
	public void CenterOn(bool immediately)
	{
		// Passes the flag straight to the constraint component bound at index 1.
		this.m_CenterOnClickConstrain_GUIThemeTemplate.CenterOn(immediately);
	}
}
