/*
 * Bundles an activate callback and a deactivate callback with an int priority, storing the three
 * constructor arguments unchanged in public fields.
 */
using UnityEngine;

public class ChangeDropChanceObject{
	public VoidDelegate activateDelegate;
	public VoidDelegate deactivateDelegate;
	public int priority;//low=priority=activate first
	
	public ChangeDropChanceObject(VoidDelegate activateDelegate, VoidDelegate deactivateDelegate, int priority){
		this.activateDelegate=activateDelegate;
		this.deactivateDelegate=deactivateDelegate;
		this.priority=priority;
	}
}
