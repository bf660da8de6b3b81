using UnityEngine;

public class NGUISlotBarHelper : SlotBarHelperBase
{
    public override GameObject CreateSymbol(GameObject template, Transform parent)
    {
        GameObject symbol = NGUITools.AddChild(parent.gameObject, template);
        symbol.SetActive(false);
        return symbol;
    }
}
