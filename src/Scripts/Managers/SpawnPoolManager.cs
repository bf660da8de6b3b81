using System.Collections.Generic;
using UnityEngine;

// Pools copies of prefabs: Despawn puts a copy away inactive and the next Spawn of the same prefab takes it back.
public class SpawnPoolManager : MSingletonMonoBehaviour<SpawnPoolManager>
{
	private Dictionary<GameObject, Stack<GameObject>> m_pools;
	private Dictionary<GameObject, GameObject> m_prefab_of_spawned;

	public void Initialize()
	{
		m_pools = new Dictionary<GameObject, Stack<GameObject>>();
		m_prefab_of_spawned = new Dictionary<GameObject, GameObject>();
	}

	// active: whether the copy is active when handed out.
	public Object Spawn(GameObject prefab, bool active = true)
	{
		GameObject spawned = null;
		Stack<GameObject> pool;
		if (m_pools.TryGetValue(prefab, out pool))
		{
			while (spawned == null && pool.Count > 0)
			{
				spawned = pool.Pop();
			}
		}

		if (spawned == null)
		{
			spawned = Instantiate(prefab) as GameObject;
			spawned.name = prefab.name;
			spawned.transform.parent = transform;
			m_prefab_of_spawned[spawned] = prefab;
		}

		spawned.SetActive(active);
		return spawned;
	}

	public Object Spawn(Component prefab, bool active)
	{
		GameObject spawned = Spawn(prefab.gameObject, active) as GameObject;
		return spawned.GetComponent(prefab.GetType());
	}

	public Object Spawn(ParticleSystem prefab, Vector3 position, Quaternion rotation, bool active)
	{
		ParticleSystem spawned = Spawn(prefab, active) as ParticleSystem;
		spawned.transform.position = position;
		spawned.transform.rotation = rotation;
		return spawned;
	}

	public void Despawn(GameObject spawned)
	{
		GameObject prefab;
		if (!m_prefab_of_spawned.TryGetValue(spawned, out prefab))
		{
			Destroy(spawned);
			return;
		}

		Stack<GameObject> pool;
		if (!m_pools.TryGetValue(prefab, out pool))
		{
			pool = new Stack<GameObject>();
			m_pools[prefab] = pool;
		}
		if (pool.Contains(spawned))
		{
			return;
		}

		spawned.SetActive(false);
		spawned.transform.parent = transform;
		pool.Push(spawned);
	}
}
