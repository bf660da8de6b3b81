using System.Collections.Generic;
using UnityEngine;

// Hands out copies of a template; recycled copies are reset and handed out again.
public class GameObjectPool<T> where T : Component, IResetable
{
	private T m_template;
	private Stack<T> m_free = new Stack<T>();

	public GameObjectPool(T template)
	{
		m_template = template;
		m_template.Reset();
	}

	public T GetFree()
	{
		while (m_free.Count > 0)
		{
			T item = m_free.Pop();
			if (item != null)
			{
				return item;
			}
		}
		T copy = Object.Instantiate(m_template);
		copy.transform.SetParent(m_template.transform.parent, false);
		return copy;
	}

	public void Recycle(ref T item)
	{
		item.Reset();
		m_free.Push(item);
		item = null;
	}
}
