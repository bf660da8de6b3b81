// Stand-in for ComponentAutoBindTool (CatImmortal's Game Framework add-on, not available here): hands out the bound components by index. The editor-made bindings (m_BindComs) come from no scene file here, so a missing entry is made on first use: a child GameObject "Bind<index>" holding the component, added to the list.
using System.Collections.Generic;
using UnityEngine;

public class ComponentAutoBindTool : MonoBehaviour
{
	[SerializeField] private List<Component> m_BindComs = new List<Component>();

	public T GetBindComponent<T>(int index) where T : Component
	{
		while (m_BindComs.Count <= index) m_BindComs.Add(null);

		T bindCom = m_BindComs[index] as T;
		if (bindCom == null)
		{
			string name = "Bind" + index;
			Transform child = transform.Find(name);
			if (child == null)
			{
				GameObject go = new GameObject(name);
				go.layer = gameObject.layer;
				child = go.transform;
				child.SetParent(transform, false);
			}

			bindCom = child.GetComponent<T>();
			if (bindCom == null) bindCom = child.gameObject.AddComponent<T>();
			m_BindComs[index] = bindCom;
		}
		return bindCom;
	}
}
