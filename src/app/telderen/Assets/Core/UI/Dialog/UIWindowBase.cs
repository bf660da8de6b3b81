using System;
using System.Collections.Generic;
using UnityEngine;

namespace Doodle
{
	public class UIWindowBase : MonoBehaviour
	{
		// Shown windows, the last one on top.
		internal static readonly List<UIWindowBase> shownWindows = new List<UIWindowBase>();

		public WindowCoreData windowData = new WindowCoreData();

		public bool Enable { get; protected set; }

		private Action onDestroyAction;

		// Loads the window prefab from Resources, puts a copy under the UI root and shows it.
		public static UIWindowBase ShowStatic(string prefabPath, bool show, bool attachToUIRoot, int depth)
		{
			GameObject prefab = Resources.Load(prefabPath) as GameObject;
			if (prefab == null)
			{
				Debug.LogError("window prefab not found: " + prefabPath);
				return null;
			}

			GameObject go = Instantiate(prefab) as GameObject;
			go.name = prefab.name;
			UIRoot root = attachToUIRoot ? FindObjectOfType<UIRoot>() : null;
			if (root != null)
			{
				GameHelper.AddChildToTarget(root.transform, go.transform);
			}

			UIWindowBase window = go.GetComponent<UIWindowBase>();
			if (depth >= 0)
			{
				UIPanel panel = go.GetComponent<UIPanel>();
				if (panel != null)
				{
					panel.depth = depth;
				}
			}

			if (show)
			{
				window.ShowWindow(null);
			}
			else
			{
				go.SetActive(false);
			}
			return window;
		}

		public virtual int Key()
		{
			return 0;
		}

		public virtual void OnAwakeInit()
		{
		}

		public virtual void OnAddColliderBg(GameObject obj)
		{
		}

		public virtual void OnShowWindow(WindowCoreData data = null)
		{
		}

		// Returns how long the hide animation takes.
		public virtual float OnPreHideWindow()
		{
			return 0;
		}

		public virtual void HandleKeyUp(KeyCode keyCode)
		{
		}

		public void SetOnDestroyAction(Action action)
		{
			onDestroyAction = action;
		}

		protected virtual void Awake()
		{
			OnAwakeInit();
		}

		public void ShowWindow(WindowCoreData data)
		{
			gameObject.SetActive(true);
			if (windowData.colliderMode == UIWindowColliderMode.WithBg && transform.Find(COLLIDER_BG_NAME) == null)
			{
				AddColliderBg();
			}
			shownWindows.Remove(this);
			shownWindows.Add(this);
			Enable = true;
			OnShowWindow(data);
		}

		// Hides the window right away; UICoroutineWindow waits for the hide animation first.
		public virtual void HideWindow()
		{
			Enable = false;
			OnPreHideWindow();
			OnHidden();
		}

		protected void OnHidden()
		{
			shownWindows.Remove(this);
			gameObject.SetActive(false);
			if (windowData.destroyAfterHide)
			{
				Destroy(gameObject);
			}
		}

		protected virtual void OnDestroy()
		{
			shownWindows.Remove(this);
			if (onDestroyAction != null)
			{
				onDestroyAction();
			}
		}

		private const string COLLIDER_BG_NAME = "ColliderBg";
		private const int COLLIDER_BG_SIZE = 4096;

		// A screen-wide background behind the window that takes the clicks.
		private void AddColliderBg()
		{
			GameObject bg = new GameObject(COLLIDER_BG_NAME);
			GameHelper.AddChildToTarget(transform, bg.transform);
			UISprite sprite = bg.AddComponent<UISprite>();
			sprite.depth = -1;
			sprite.width = COLLIDER_BG_SIZE;
			sprite.height = COLLIDER_BG_SIZE;
			bg.AddComponent<BoxCollider>();
			OnAddColliderBg(bg);
		}
	}
}
