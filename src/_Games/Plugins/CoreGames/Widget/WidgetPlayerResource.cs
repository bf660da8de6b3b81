using UnityEngine;
using DG.Tweening;

public class WidgetPlayerResource : MonoBehaviour
{
	[SerializeField] private PlayerResourceType m_resource_type;
	public bool IsPaused {
		get {
			return m_pause_requests > 0;
		}
	}
	public PlayerResourceType PlayerResourceType {
		get {
			return m_resource_type;
		}
	}

	[SerializeField] private bool m_immediate_update_on_premium_decrease;

	// used by some animations
	[SerializeField] private Transform m_flyoff_destination;
	[SerializeField] private Transform m_flyoff_text_origin;
	public Transform FlyoffDestination {
		get {
			return m_flyoff_destination;
		}
	}
	public Transform FlyoffTextOrigin {
		get {
			return m_flyoff_text_origin;
		}
	}
	[SerializeField] private UITweener m_impact_tween;
	[SerializeField] private ParticleSystem[] m_impact_particles;
	[SerializeField] private TweenColor m_tween_text_color;
	[SerializeField] private UILabel m_label;
	[SerializeField] private UIProgressBar progressBar;
	private float originalWidth;

	[SerializeField] private float m_frame_delta = 1f;
	[SerializeField] private float m_min_particle_time = 0.1f;
	[SerializeField] private float m_min_impact_time = 1f;

	private double m_display_value;
	private float m_remaining_particle_time;
	private float m_remaining_impact_time;

	private int m_pause_requests;

	private bool m_display_updating;
	public bool IsDisplayUpdating {
		get {
			return m_display_updating;
		}
	}
	public void pause( float pull_delay = -1f )
	{
		// Pauses are counted, so IsPaused stays true until every pause has been matched by an
		// unpause; the count never goes below zero.
		m_pause_requests = Mathf.Max( 0, m_pause_requests + 1 );
	}
	public void unpause()
	{
		m_pause_requests = Mathf.Max( 0, m_pause_requests - 1 );
	}
	
	/// <summary>
	/// Shows the current stored amount straight away and drops any count-up animation that is still
	/// running.
	/// </summary>
	public void refresh()
	{
		update_display( immediate: true );
	}

	private DG.Tweening.Tweener countTweener;
	/// <summary>
	/// The immediate path completes a running count-up tween first, so that tween cannot keep
	/// overwriting m_display_value after the amount has been read from PlayerStats.
	/// </summary>
	private void update_display( bool immediate )
	{
		if( immediate ) 
		{
			if( countTweener != null && !countTweener.IsComplete() ) 
			{
				countTweener.Complete();
			}
			m_display_value = MSingletonMonoBehaviour<PlayerStats>.Instance.GetAmount( m_resource_type );
			set_widgets();
		}
		else
		{
			ChangeDisplay();
		}
	}

	private void ChangeDisplay() 
	{
		float targetValue = (float) MSingletonMonoBehaviour<PlayerStats>.Instance.GetAmount( m_resource_type );
		// The tween lasts 0.2 s per unit gained, capped at 10 units, so 2 s at most. A gain from
		// 100 to 104 takes 0.8 s, and a gain of 50 takes 2 s.
		float duration = Mathf.Clamp( (float)(targetValue - m_display_value), 0, 10 ) * 0.2f;
		// The tween steps m_display_value toward the target and redraws the label on each step.
		// SetUpdate(true) makes it run regardless of Unity's time scale.
		countTweener = DG.Tweening.DOTween.To( () => m_display_value, x => m_display_value = x, targetValue, duration )
			.OnUpdate( set_widgets ).SetUpdate( true );
	}

	protected virtual void set_widgets()
	{
		if( m_label == null ) { return; }
		
		// Convert.ToInt32 rounds to the nearest integer, so a value partway through a tween shows
		// rounded.
		int intDisplayValue = System.Convert.ToInt32( m_display_value );
		
		if( m_resource_type == PlayerResourceType.DashPoint )
		{
			// DashPoint shows a fixed maximum of 150 and fills the bar in proportion: 75 gives
			// "75/150" and a fill of 0.5.
			m_label.text = intDisplayValue.ToString() + "/150";
			float value = (float)intDisplayValue / 150;
			progressBar.value = value;
		}
		else
		{
			m_label.text = intDisplayValue.ToString();
		}
	}

	private void on_player_resource_changed_listener( PlayerResourceType resource_type, int delta, PlayerResourceChangeType change_type )
	{
		if( resource_type == m_resource_type )
		{
			// Losses and zero changes update the label at once; only gains count up.
			if( delta <= 0 )
			{
				update_display( immediate: true );
			}
			else
			{
				update_display( immediate: false );
			}
		}
	}

	public void StartImpact()
	{
		if( m_impact_tween != null )
		{
			// Stopping before re-enabling makes the tween restart rather than continue.
			TweenHelper.Stop(m_impact_tween);
			m_impact_tween.enabled = true;
		}
	}

	public void StopImpact()
	{
		if( m_impact_tween != null )
		{
			TweenHelper.Stop( m_impact_tween );
	 		// Sampling at 0 puts the tweened target back in its starting state.
	 		m_impact_tween.Sample(0f, false);
		}
	}
	
	public void tween_text_color()
	{
		if( m_tween_text_color != null )
		{
			TweenHelper.Stop( m_tween_text_color );
			m_tween_text_color.enabled = true;
		}
	}
	
	/// <summary>
	/// Subscribes to resource changes, hides the impact particles, resets the impact tween and
	/// shows the current amount.
	/// </summary>
	public void Actuate() 
	{
		PlayerStats.on_player_resource_changed_event += on_player_resource_changed_listener;
		NGUITools.SetActive( m_impact_particles, false );
		StopImpact();
		update_display( immediate: true );
	}

	public void Deactuate()
	{
		// Must be paired with Actuate, since each Actuate adds another subscription to the static
		// event.
		PlayerStats.on_player_resource_changed_event -= on_player_resource_changed_listener;
	} 
}
