using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Loads prefabs from Resources by ResourceID (kept until unloaded) and makes copies of them.
public class ResourceManager : MSingletonMonoBehaviour<ResourceManager>
{
	private Dictionary<string, GameObject> m_loaded_prefabs = new Dictionary<string, GameObject>();

	public GameObject load_prefab(ResourceID resource_id)
	{
		if (resource_id == null || !resource_id.IsValid)
		{
			return null;
		}

		GameObject prefab;
		if (!m_loaded_prefabs.TryGetValue(resource_id.ID, out prefab) || prefab == null)
		{
			prefab = Resources.Load(resource_id.ID) as GameObject;
			if (prefab == null)
			{
				Debug.LogError("Resource not found: " + resource_id.ID);
				return null;
			}
			m_loaded_prefabs[resource_id.ID] = prefab;
		}
		return prefab;
	}

	public GameObject create(ResourceID resource_id)
	{
		return create(load_prefab(resource_id));
	}

	public GameObject create(ResourceID resource_id, Transform parent)
	{
		GameObject go = create(resource_id);
		if (go != null)
		{
			GameHelperCD.add_child_to_parent(go.transform, parent);
		}
		return go;
	}

	public GameObject create(GameObject prefab)
	{
		if (prefab == null)
		{
			return null;
		}
		GameObject go = Instantiate(prefab) as GameObject;
		go.name = prefab.name;
		return go;
	}

	public void unload_unused_assets_next_frame()
	{
		StartCoroutine(unload_unused_assets());
	}

	private IEnumerator unload_unused_assets()
	{
		yield return null;
		m_loaded_prefabs.Clear();
	}
}
