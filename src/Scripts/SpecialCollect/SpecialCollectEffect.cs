/*
 * Plays one special-collect effect's UI tween forward or back together with its particles, and
 * tracks its visibility in IsShowing.
 */
using UnityEngine;

public class SpecialCollectEffect : MonoBehaviour
{
	[SerializeField] private UIPlayTween uiPlayTween;
	[SerializeField] private ParticleSystem fx;

	public bool IsShowing { get; private set; }
	
	public void Show()
	{
		IsShowing = true;
		uiPlayTween.Play(true);
		fx.Play();
	}
	
	public void Hide()
	{
		IsShowing = false;
		uiPlayTween.Play(false);
		fx.Stop();
		fx.Clear();
	}
}
