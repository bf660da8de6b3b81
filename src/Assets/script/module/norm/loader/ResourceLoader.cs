/*
 * Loads a prefab or a ResourceManager resource on demand as a child of this object, caches it, and
 * unloads it by hiding or destroying it. Every loader registers itself by GameObject name in a
 * static table that the get_loader_from_* lookups search. Loads subscribe to machine close, so a
 * machine switch unloads and destroys the instance even for caching loaders, and create_new_loader
 * builds one-shot loaders that destroy themselves on unload.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResourceLoader : MonoBehaviour
{
	public GameObject		CachedResource	{ get; private set; }

	[SerializeField] bool			m_wait_for_end_of_frame_to_unload;
					 /// <summary>
					 /// Set only by the machine-close listener and cleared at the end of each
					 /// unload, forcing destruction for that one unload.
					 /// </summary>
					 bool			m_unload_from_machine_close;
	[SerializeField] bool			m_unload_on_machine_switch		= true;
	[SerializeField] string			m_loader_id;				
	[SerializeField] bool			m_is_caching;				
	[SerializeField] GameObject		m_or_prefab;				
	[SerializeField] bool			m_destroy_on_unload;	
	[SerializeField] ResourceID		m_resource_id_new;
					 static Dictionary<string, ResourceLoader> s_all_loaders = new Dictionary<string, ResourceLoader>();

	#region accessors
	public string LoaderID
	{
		get
		{
			return m_loader_id;
		}
		set
		{
			m_loader_id = value;
		}
	}

	public bool IsCaching
	{
		get
		{
			return m_is_caching;
		}
		set
		{
			m_is_caching = value;
		}
	}

	public GameObject Prefab
	{
		get
		{
			return m_or_prefab;
		}
		set
		{
			m_or_prefab = value;
		}
	}

	public bool DestroyLoaderOnUnload
	{
		get
		{
			return m_destroy_on_unload;
		}
		set
		{
			m_destroy_on_unload = value;
		}
	}

	public ResourceID ResourceIDNew
	{
		get
		{
			return m_resource_id_new;
		}
	}
	#endregion

	#region Unity messages
	//=====================================================================================
	public void Awake()
	{	
		if (m_resource_id_new == null)
			m_resource_id_new = new ResourceID();

		// Keyed by name, so a later loader with the same name replaces the earlier entry, and
		// destroying either one removes it.
		s_all_loaders[name] = this;
	}

	public void OnDestroy()
	{
		s_all_loaders.Remove(gameObject.name);
	}
	#endregion

	#region Static Functions
	//=====================================================================================
	public static ResourceLoader get_loader_from_id(ResourceID resource_id)
	{
		if (!resource_id.IsValid)
			return null;

		foreach (ResourceLoader loader in s_all_loaders.Values)
		{
			// Linear search by ResourceID.ID that returns the first match in dictionary order.
			if (loader.m_resource_id_new.ID == resource_id.ID)
				return loader;
		}
		return null;
	}

	public static ResourceLoader get_loader_from_name(string loader_name)
	{
		foreach (string key in s_all_loaders.Keys)
		{
			// Matches the naming used by create_new_loader, so "Shop" finds the loader registered
			// as "ShopLoader".
			if (key == loader_name + "Loader")
				return s_all_loaders[key];
		}
		return null;
	}
	#endregion

	#region Member Functions
	//=====================================================================================
	public GameObject load()
	{
		// Only the first load instantiates; later loads reactivate the cached instance.
		if(CachedResource == null)
		{
			if (m_resource_id_new != null && m_resource_id_new.IsValid)
			{
				CachedResource = ResourceManager.Instance.create(m_resource_id_new, transform);
			}
			else
			{
				CachedResource = Utility.instantiate_child_to_parent(Prefab, gameObject);
			}
		}
		if (CachedResource == null)
			return null;

		if (m_unload_on_machine_switch)
		{
			// Removing before adding keeps one subscription however many times load is called.
			MachineManager.onMachineCloseEvent -= this.on_machine_close_listener;
			MachineManager.onMachineCloseEvent += this.on_machine_close_listener;
		}
		CachedResource.SetActive(true);
		return CachedResource;
	}

	public void unload()
	{
		if (!m_wait_for_end_of_frame_to_unload)
			unload_internal();
		else
			StartCoroutine(unload_coroutine());
	}
	IEnumerator unload_coroutine()
	{
		yield return new WaitForEndOfFrame();
		unload_internal();
	}
	void unload_internal()
	{
		if (CachedResource == null)
			return;

		CachedResource.SetActive(false);
		// Example: a caching loader that is unloaded normally only hides its instance for reuse;
		// after a machine close, or when DestroyLoaderOnUnload is set, the instance is destroyed
		// and the next load instantiates again.
		if (!IsCaching || DestroyLoaderOnUnload || m_unload_from_machine_close)
		{
			Destroy(CachedResource);
			CachedResource = null;
			if (m_unload_on_machine_switch)
			{
				MachineManager.onMachineCloseEvent -= this.on_machine_close_listener;
			}
		}
		if (DestroyLoaderOnUnload)
		{
			Destroy(gameObject);
		}

		if (ResourceIDNew != null && ResourceIDNew.IsValid)
		{
			ResourceManager.Instance.unload_unused_assets_next_frame();
		}

		m_unload_from_machine_close = false;
	}
	#endregion

	#region Utility functions
	//=====================================================================================
	public static ResourceLoader create_new_loader(string base_name, GameObject parent_object, ResourceID id)
	{
		ResourceLoader resource_loader = create_new_loader(base_name, parent_object);
		resource_loader.m_resource_id_new = id;
		return resource_loader;
	}

	public static ResourceLoader create_new_loader(string base_name, GameObject parent_object)
	{
		return create_new_loader(base_name, parent_object.transform);
	}

	public static ResourceLoader create_new_loader(string base_name, Transform parent_object)
	{
		GameObject new_object = new GameObject(base_name + "Loader");
		Transform new_transform = new_object.transform;
		new_transform.parent = parent_object;
		new_transform.localPosition = new Vector3(0f, 0f, 0f);
		new_transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		new_transform.localScale = new Vector3(1f, 1f, 1f);
		// AddComponent runs Awake at once on this active object, so the loader is registered as
		// base_name + "Loader" before the caller's ResourceID is assigned.
		ResourceLoader resource_loader = new_object.AddComponent<ResourceLoader>();
		// Loaders made here destroy their GameObject on their first unload.
		resource_loader.DestroyLoaderOnUnload = true;
		return resource_loader;
	}

	public static ResourceLoader find_loader(string loader_name)
	{
		if (!string.IsNullOrEmpty(loader_name))
		{
			// Unlike the static table, this searches the scene by exact name and finds only active
			// objects.
			GameObject loader = GameObject.Find(loader_name);
			if (loader != null)
			{
				return loader.GetComponent<ResourceLoader>();
			}
		}
		return null;
	}

	private void on_machine_close_listener()
	{
		m_unload_from_machine_close = true;
		unload();
	}
	#endregion
}
