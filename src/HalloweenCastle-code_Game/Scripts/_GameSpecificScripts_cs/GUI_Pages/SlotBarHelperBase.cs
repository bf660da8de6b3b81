using UnityEngine;

// Builds the symbol objects of a slot reel for the UI system in use.
public abstract class SlotBarHelperBase
{
    public abstract GameObject CreateSymbol(GameObject template, Transform parent);
}
