using UnityEngine;

// Keeps this renderer (e.g. a particle effect) drawn right above the bound widget.
public class BindRenderQueueToWidget : MonoBehaviour
{
	[SerializeField] private UIWidget m_bind_target;
	[SerializeField] private int m_render_queue_offset = 1;

	private Renderer m_renderer;

	public UIWidget bindTarget
	{
		set { m_bind_target = value; }
	}

	void Awake()
	{
		m_renderer = GetComponent<Renderer>();
	}

	void LateUpdate()
	{
		if (m_bind_target == null || m_renderer == null || m_bind_target.drawCall == null)
		{
			return;
		}
		m_renderer.material.renderQueue = m_bind_target.drawCall.renderQueue + m_render_queue_offset;
	}
}
