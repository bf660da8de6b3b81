// Stand-in for NGUI's UICamera (Tasharen NGUI, not available here): marks the camera that sees the UI; input comes from the host's commands instead.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
	public static List<UICamera> list = new List<UICamera>();

	// The camera of the first active UICamera, as NGUI's event handler.
	public static Camera mainCamera
	{
		get { return list.Count > 0 ? list[0].GetComponent<Camera>() : null; }
	}

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}
}
