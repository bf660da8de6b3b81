using UnityEngine;
using System;

public class BonusTestData
{
	public BonusTestType type;
	public int duration;
	public int cooldown;
	// When there is a clash with another bonus, we will need to decide which one wins
	public int priority;
	public int value;

	public override string ToString()
	{
		// The text leaves out value, and shows cooldown under the displayCooldown label.
		return String.Format("type: {0}, duration: {1}, displayCooldown: {2}, priority: {3}", type, duration, cooldown, priority);
	}
}
