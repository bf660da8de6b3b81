using System;

[Serializable]
public class WindowCoreData
{
	public UIWindowType windowType;
	public UIWindowShowMode showMode;
	public UIWindowColliderMode colliderMode;
	public bool destroyAfterHide;
}

public enum UIWindowType
{
	Dialog,
}

public enum UIWindowShowMode
{
	DoNothing,
}

public enum UIWindowColliderMode
{
	None,
	WithBg,
}
