/*
 * Drives the reward box's Animator by playing named open and close states for collecting and
 * spawning, and exposes the enter-location transforms that displayed prizes are parented to.
 */
using UnityEngine;

public class RewardBoxBehaviour : MonoBehaviour
{
	[SerializeField] private Animator boxAnimator;
	[SerializeField] private Transform[] enterLcoation;
	
	public Transform[] EnterPosition	{	get { return enterLcoation; }	}
	
	public void PlayOpenForCollect()
	{
		boxAnimator.Play("Open Collect");
	}
	
	public void PlayCloseForCollect()
	{
		boxAnimator.Play("Close Collect");
	}
	
	public void PlayOpenForSpawn()
	{
		boxAnimator.Play("Open Spawn");
	}
	
	public void PlayCloseForSpawn()
	{
		boxAnimator.Play("Close Spawn");
	}
}
