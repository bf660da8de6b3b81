using System;
using System.Collections.Generic;
using UnityEngine;

// Shows the 3D popups (Popup prefabs at Resources/Popups/<machine>/<id>) at their places on the screen, one at a time per place.
public class PopupManager : MSingletonMonoBehaviour<PopupManager>
{
	public enum PopupLocations
	{
		Badge,
		BottomLeft,
		BottomRight,
	}

	private class PopupRequest
	{
		public PopupLocations location;
		public string id;
		public string machine;
		public GameObject target;
		public int stars;
	}

	private class ShownPopup
	{
		public Popup popup;
		public string id;
		public bool animation_done;
	}

	private const string POPUP_RESOURCE_PATH = "Popups/{0}/{1}";

	// Raised with the popup id once the popup's animation is done.
	public static event Action<string> on_popup_animation_done_event;

	[SerializeField] private Vector3 m_badge_location = new Vector3(0f, 100f, 0f);
	[SerializeField] private Vector3 m_bottom_left_location = new Vector3(-220f, -420f, 0f);
	[SerializeField] private Vector3 m_bottom_right_location = new Vector3(220f, -420f, 0f);

	private Dictionary<PopupLocations, Transform> m_location_roots = new Dictionary<PopupLocations, Transform>();
	private Dictionary<string, Popup> m_popups = new Dictionary<string, Popup>();
	private Dictionary<PopupLocations, ShownPopup> m_shown = new Dictionary<PopupLocations, ShownPopup>();
	private List<PopupRequest> m_pending = new List<PopupRequest>();
	private bool m_popups_enabled = true;

	public void init()
	{
		foreach (PopupLocations location in Enum.GetValues(typeof(PopupLocations)))
		{
			GameObject root = new GameObject(location.ToString());
			root.transform.parent = transform;
			root.transform.reset_locals();
			root.transform.localPosition = GetPopupLocation(location);
			m_location_roots[location] = root.transform;
		}
	}

	public Vector3 GetPopupLocation(PopupLocations location)
	{
		switch (location)
		{
			case PopupLocations.Badge:
				return m_badge_location;
			case PopupLocations.BottomLeft:
				return m_bottom_left_location;
			default:
				return m_bottom_right_location;
		}
	}

	// force: replace the popup shown at that place; otherwise wait until the place is free.
	public void request_popup(bool force, PopupLocations location, string id, string machine, GameObject target = null, int stars = 0)
	{
		PopupRequest request = new PopupRequest();
		request.location = location;
		request.id = id;
		request.machine = machine;
		request.target = target;
		request.stars = stars;

		if (!m_popups_enabled || (!force && m_shown.ContainsKey(location)))
		{
			m_pending.Add(request);
			return;
		}
		show_popup(request);
	}

	// Hides the shown popups; popups asked for meanwhile wait until enable_popups.
	public void disable_popups()
	{
		m_popups_enabled = false;
		foreach (PopupLocations location in new List<PopupLocations>(m_shown.Keys))
		{
			hide_popup(location);
		}
	}

	public void enable_popups(bool show_pending)
	{
		m_popups_enabled = true;
		if (!show_pending)
		{
			m_pending.Clear();
			return;
		}
		foreach (PopupLocations location in Enum.GetValues(typeof(PopupLocations)))
		{
			show_next_pending(location);
		}
	}

	private void show_popup(PopupRequest request)
	{
		Popup popup = get_popup(request.machine, request.id);
		if (popup == null)
		{
			return;
		}

		hide_popup(request.location);
		foreach (KeyValuePair<PopupLocations, ShownPopup> pair in m_shown)
		{
			if (pair.Value.popup == popup)
			{
				hide_popup(pair.Key);
				break;
			}
		}

		ShownPopup shown = new ShownPopup();
		shown.popup = popup;
		shown.id = request.id;
		m_shown[request.location] = shown;

		popup.transform.parent = m_location_roots[request.location];
		popup.transform.reset_locals();
		popup.gameObject.SetActive(true);
		popup.Initialize(request.target, request.stars);
		popup.StartPopup();
	}

	private void hide_popup(PopupLocations location)
	{
		ShownPopup shown;
		if (!m_shown.TryGetValue(location, out shown))
		{
			return;
		}
		m_shown.Remove(location);
		shown.popup.gameObject.SetActive(false);
	}

	private void show_next_pending(PopupLocations location)
	{
		if (m_shown.ContainsKey(location))
		{
			return;
		}
		PopupRequest request = m_pending.Find(x => x.location == location);
		if (request != null)
		{
			m_pending.Remove(request);
			show_popup(request);
		}
	}

	private Popup get_popup(string machine, string id)
	{
		string path = string.Format(POPUP_RESOURCE_PATH, machine, id);
		Popup popup;
		if (m_popups.TryGetValue(path, out popup) && popup != null)
		{
			return popup;
		}

		GameObject prefab = Resources.Load(path) as GameObject;
		if (prefab == null)
		{
			Debug.LogWarning("Popup not found: " + path);
			return null;
		}

		GameObject go = Instantiate(prefab) as GameObject;
		go.name = id;
		go.SetActive(false);
		Popup new_popup = go.GetComponent<Popup>();
		new_popup.on_popup_default_animation_done_event += (popup_id) => popup_animation_done(new_popup);
		new_popup.on_popup_complete_event += (popup_id) => popup_complete(new_popup);
		new_popup.alreadyRegisterEvent = true;
		m_popups[path] = new_popup;
		return new_popup;
	}

	private void popup_animation_done(Popup popup)
	{
		foreach (ShownPopup shown in m_shown.Values)
		{
			if (shown.popup == popup && !shown.animation_done)
			{
				shown.animation_done = true;
				if (on_popup_animation_done_event != null)
				{
					on_popup_animation_done_event(shown.id);
				}
				return;
			}
		}
	}

	private void popup_complete(Popup popup)
	{
		// a popup without an animation clip is done with its animation when it times out
		popup_animation_done(popup);

		foreach (KeyValuePair<PopupLocations, ShownPopup> pair in m_shown)
		{
			if (pair.Value.popup == popup)
			{
				PopupLocations location = pair.Key;
				hide_popup(location);
				show_next_pending(location);
				return;
			}
		}
	}
}
