/*
 * Base for conditions that must hold before a feature unlocks. Subclasses set IsMet, and
 * m_affected_machines can limit a prerequisite to certain machines; an empty or missing list
 * applies it to all machines.
 */
using UnityEngine;
using Com.Scheduler;

public abstract class FeaturePrerequisite : MonoBehaviour 
{
	public virtual bool IsMet 
	{ 
		get; 
		protected set;
	}

	[SerializeField]
	private MachineNames[] m_affected_machines;

	private bool IsCurrentMachineValidForThisPrerequisite
	{
		get
		{
			if (m_affected_machines != null && m_affected_machines.Length > 0)
			{
				MachineNames current_machine = MachineManager.CurrentMachineNameEnum;
				for (int i=0 ; i<m_affected_machines.Length ; ++i)
				{
					if (m_affected_machines[i] == current_machine)
					{
						return true;
					}
				}	
				
				return false;
			}

			return true;
		}
	}
		
	
	protected virtual void init () 
	{
	}

	/// <summary>
	/// Unlocks the object's first FeatureLock only when it is still locked, at least one
	/// prerequisite exists, and every prerequisite is met; the machine filter is not consulted
	/// here.
	/// </summary>
	public static void unlock_feature_if_all_prerequisites_met(GameObject game_object)
	{
		if (game_object == null)
		{
			return;
		}

		FeatureLock feature_lock = game_object.GetComponent<FeatureLock>();
		if (feature_lock == null)
		{
			return;
		}
		
		if (feature_lock.IsLocked == false)
		{
			return;
		}

		FeaturePrerequisite[] prerequisites = game_object.GetComponents<FeaturePrerequisite>();
		if (prerequisites.Length == 0)
		{
			return;
		}

		for (int i = 0 ; i < prerequisites.Length ; ++i)
		{
			if (prerequisites[i].IsMet == false)
			{
				return;
			}
		}

		feature_lock.IsLocked = false;

	}
	
	/// <summary>
	/// A null object counts as met, and prerequisites that do not apply to the current machine are
	/// skipped instead of failing the check.
	/// </summary>
	public static bool are_feature_prerequisites_met (GameObject game_object)
	{
		if (game_object == null)
		{
			return true;
		}

		FeaturePrerequisite[] components = game_object.GetComponents<FeaturePrerequisite>();
		
		foreach (FeaturePrerequisite prerequisite in components)
		{
			if (prerequisite.IsCurrentMachineValidForThisPrerequisite == false)
			{
				continue;
			}

			if (prerequisite.IsMet == false)
			{
				return false;
			}
		}
		
		return true;
	}

}
