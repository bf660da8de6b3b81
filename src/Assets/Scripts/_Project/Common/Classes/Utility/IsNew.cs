using UnityEngine;

/// <summary>
/// Makes a renderer show as new.
/// </summary>
public class IsNew : MonoBehaviour
{
	/// <summary>
	/// Only this component is destroyed after five seconds; its GameObject stays.
	/// </summary>
	private const float NEW_ATTRIBUTE_DURATION = 5.0f;
	
	void Awake()
	{
		Destroy(this, NEW_ATTRIBUTE_DURATION);
	}
}
