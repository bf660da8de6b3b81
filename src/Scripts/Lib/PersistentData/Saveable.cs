/*
 * Abstract MonoBehaviour base for components that save and load their own data under an integer
 * identifier. It also carries an IsDataLoaded flag that any code can set.
 */
using UnityEngine;

public abstract class Saveable : MonoBehaviour 
{
	private bool m_is_data_loaded = false;
	
	public bool IsDataLoaded 
	{
		get { return m_is_data_loaded; }
		set { m_is_data_loaded = value; }
	}

    public abstract void save_instance_data(int identifier);
    public abstract void load_instance_data(int identifier);
}
