using UnityEngine;

// The light that sweeps over a button again and again while it flows.
public class UIFlowLightCtl : MonoBehaviour
{
	[SerializeField] private float flowDistance = 300f;
	[SerializeField] private float flowDuration = 0.8f;
	[SerializeField] private float flowInterval = 1.5f;

	private bool initialized;
	private bool flowing;
	private float flowTime;
	private Vector3 startPosition;

	public void Initialize()
	{
		if (initialized)
		{
			return;
		}
		initialized = true;
		startPosition = transform.localPosition;
	}

	public void PlayFlow()
	{
		flowing = true;
		flowTime = 0f;
	}

	public void StopFlow()
	{
		flowing = false;
		transform.localPosition = startPosition;
	}

	void Update()
	{
		if (!flowing)
		{
			return;
		}
		flowTime = (flowTime + Time.unscaledDeltaTime) % (flowDuration + flowInterval);
		float t = Mathf.Clamp01(flowTime / flowDuration);
		transform.localPosition = startPosition + Vector3.right * (flowDistance * t);
	}
}
