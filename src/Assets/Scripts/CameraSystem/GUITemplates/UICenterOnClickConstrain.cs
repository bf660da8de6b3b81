using UnityEngine;

// Centers the scroll view of the UICenterOnChild above this item on it.
public class UICenterOnClickConstrain : MonoBehaviour
{
	private const float IMMEDIATE_SPRING_STRENGTH = 1000f;

	public void CenterOn(bool immediately)
	{
		UICenterOnChild center = GetComponentInParent<UICenterOnChild>();
		if (center == null)
		{
			return;
		}
		float springStrength = center.springStrength;
		if (immediately)
		{
			center.springStrength = IMMEDIATE_SPRING_STRENGTH;
		}
		center.CenterOn(transform);
		center.springStrength = springStrength;
	}
}
