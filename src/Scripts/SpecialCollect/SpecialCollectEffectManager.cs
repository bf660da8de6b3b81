/*
 * Shows special-collect effects over an input blocker. Show loads each effect prefab once by
 * resource path, fades in the background and plays the effect. A blocker click or the timer in
 * Update hides the effect and runs the caller's onHide action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpecialCollectEffectManager : Module<SpecialCollectEffectManager>
{
	[SerializeField] private TweenAlpha backgroundAlphaTween;
	[SerializeField] private UIButton inputBlock;
	
	[SerializeField] private float buttonAvailableDelay = 2f;
	
	/// <summary>
	/// Holds one instance per resource path, reused on later Show calls.
	/// </summary>
	private Dictionary<string, SpecialCollectEffect> cachedEffect;
	private GameObject effectContiner;
	private float timeOfLastShow;
	private SpecialCollectEffect currentShowedEffect;
	
	private Action onHideAction;
	
	protected override void AttemptToInitialize()
	{
		base.AttemptToInitialize();
		
		cachedEffect = new Dictionary<string, SpecialCollectEffect>();
		effectContiner = gameObject;
		inputBlock.gameObject.SetActive(false);
		EventDelegate.Add(inputBlock.onClick, OnInputBlockClick);
	}
	
	public void Show(string effectToShow, Action onHide)
	{
		inputBlock.gameObject.SetActive(true);
		backgroundAlphaTween.ResetToBeginning();
		backgroundAlphaTween.PlayForward();
		
		// A later Show replaces this action, so only the latest caller's action runs.
		onHideAction = onHide;
		
		SpecialCollectEffect effectShower = null;
		if (!cachedEffect.TryGetValue(effectToShow, out effectShower))
		{
			// The path must name a prefab under a Resources folder that carries
			// SpecialCollectEffect.
			var mPrefab = Resources.Load(effectToShow) as GameObject;
			
			effectShower = NGUITools.AddChild(effectContiner, mPrefab).GetComponent<SpecialCollectEffect>();
			
			cachedEffect.Add(effectToShow, effectShower);
		}
		
		GUIManager.PlayGUISound(GUIManager.SpecialCollectClip, 1f, 1f);
		
		effectShower.Show();
		
		currentShowedEffect = effectShower;
		timeOfLastShow = Time.realtimeSinceStartup;
	}

	private void OnInputBlockClick()
	{
		// Clicks are ignored until buttonAvailableDelay has passed. If the effect was shown at 10
		// seconds with the default of 2, a click at 11.5 does nothing and a click at 12.1 hides
		// it.
		if (Time.realtimeSinceStartup - timeOfLastShow > buttonAvailableDelay && currentShowedEffect != null)
		{
			inputBlock.gameObject.SetActive(false);
			currentShowedEffect.Hide();
			if (onHideAction != null)
			{
				onHideAction();
			}
		}
	}
	
	private void Update()
	{
		// Hides the effect 3 seconds after Show. Hide clears IsShowing, so this fires once per
		// Show, and it still has to pass the delay check in OnInputBlockClick.
		if (currentShowedEffect != null && currentShowedEffect.IsShowing && Time.realtimeSinceStartup - timeOfLastShow >= 3f)
		{
			OnInputBlockClick();
		}
		
		// Keys 1 to 4 each show one effect with no hide action.
		if (Input.GetKeyDown(KeyCode.Alpha1))
		{
			Show(Constant.SpecialCollectEffect.COIN_TOWER_PATH, null);
		}
		
		if (Input.GetKeyDown(KeyCode.Alpha2))
		{
			Show(Constant.SpecialCollectEffect.GIANT_COIN_SHOWER_PATH, null);
		}
		
		if (Input.GetKeyDown(KeyCode.Alpha3))
		{
			Show(Constant.SpecialCollectEffect.JACKPORT_PATH, null);
		}
		
		if (Input.GetKeyDown(KeyCode.Alpha4))
		{
			Show(Constant.SpecialCollectEffect.MEGA_PUSHER_PATH, null);
		}
	}
}
