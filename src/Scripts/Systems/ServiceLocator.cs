/*
 * Creates and initializes a SequenceCommandInvoker when the module initializes, then advances it
 * every frame from Update.
 */
using UnityEngine;

public class ServiceLocator : Module<ServiceLocator>
{
	public SequenceCommandInvoker SequenceCommandInvoker { get; private set; }
	
	
	protected override void AttemptToInitialize ()
	{
		base.AttemptToInitialize ();
		
		this.SequenceCommandInvoker = new SequenceCommandInvoker ();
		this.SequenceCommandInvoker.Initialize ();
	}
	
	void Update ()
	{
		this.SequenceCommandInvoker.Update ();
	}
}
