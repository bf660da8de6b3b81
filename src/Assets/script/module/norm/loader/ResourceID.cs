using System;

// The Resources path of an asset.
[Serializable]
public class ResourceID
{
	public string ID;

	public bool IsValid
	{
		get { return !string.IsNullOrEmpty(ID); }
	}
}
