// Stand-in for NGUI's NGUITools (Tasharen NGUI, not available here): helpers to add children, switch objects on and off and set layers.
using UnityEngine;

public static class NGUITools
{
	// Clones the prefab under the parent, with the parent's layer and a reset local transform.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;

		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	public static void SetActive(ParticleSystem[] systems, bool state)
	{
		if (systems == null) return;
		for (int i = 0; i < systems.Length; ++i)
		{
			if (systems[i] != null) systems[i].gameObject.SetActive(state);
		}
	}

	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;

		Transform t = go.transform;
		for (int i = 0, imax = t.childCount; i < imax; ++i)
		{
			SetLayer(t.GetChild(i).gameObject, layer);
		}
	}
}
