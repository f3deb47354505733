/*
 * Floor-wide rule objects that can force a loss. A subclass is built through initFloorAttribute,
 * switched on by Activate or rebuilt from a save by ActivateFromRestore, and calls ForceGameOver
 * when its rule is broken. ForceGameOver spawns an effect on the HP bar and registers a per-frame
 * update. That update follows the bar until it has run out, then tears the effect down.
 */
using UnityEngine;

public abstract class FloorAttribute {
	public static FloorAttribute currentFloorAttribute;
	
	public virtual void Save(int[] saveArray, ref int saveArrayCounter) {}
	public abstract void Activate();
	public abstract void ActivateFromRestore(int[] saveArray, ref int saveArrayCounter);
	
	public static bool cannotRetry;
	
	private GameObject RoundLimitDeadEffect;

	/// <summary>
	/// Indexed by attribute type: entry 0 yields null, and entry 1 builds a LimitedRoundFA with the
	/// argument as its round budget.
	/// </summary>
	public static FloorAttributeDelegate[] initFloorAttribute = new FloorAttributeDelegate[]{
	(arg)=>{
		return null;
	},
	(arg)=>{
		return new LimitedRoundFA(arg);
	}
	};


	protected void ForceGameOver(){
		cannotRetry = true;
		
		RoundLimitDeadEffect = 	Object.Instantiate(Resources.Load("RoundLimitDeadEffect"), 
			new Vector3(Labyrinth.newHPBar.loss_9SpriteR.transform.position.x+Labyrinth.newHPBar.loss_9SpriteR.bounds.size.x, 
			Labyrinth.newHPBar.loss_9SpriteR.transform.position.y, 
			Labyrinth.newHPBar.loss_9SpriteR.transform.position.z - 12), 
			Quaternion.Euler(0, 90, 270)
			) as GameObject;
		RoundLimitDeadEffect.transform.parent = Labyrinth.newHPBar.loss_9SpriteR.transform;
		
		// Added here and removed only by RoundLimitDeadEffectUpdate itself, so each forced loss
		// adds one per-frame handler.
		UpdateControl.myEvent += RoundLimitDeadEffectUpdate;
		
		Labyrinth.instance.ApplyEffectToPlayer(-1e8f, false);
	}
	
	void RoundLimitDeadEffectUpdate(){
		RoundLimitDeadEffect.transform.position = Labyrinth.newHPBar.loss_9SpriteR.transform.position - 
			new Vector3(Labyrinth.newHPBar.loss_9SpriteR.bounds.size.x + 0.13f, 0.05f, 12);

		// The effect is released only when the loss bar is as wide as the HP bar and the effect
		// has come within 0.2 of the HP bar's x. Until then it is moved every frame. Destroy is
		// delayed 2 seconds after Stop, which leaves the existing particles on screen for that
		// time.
		if (Labyrinth.newHPBar.loss_9SpriteR.bounds.size.x == Labyrinth.newHPBar.hp_9SprtieR.bounds.size.x){
			if (Labyrinth.newHPBar.hp_9SprtieR.transform.position.x + 0.2f >= RoundLimitDeadEffect.transform.position.x){
				RoundLimitDeadEffect.particleSystem.Stop();
				UpdateControl.myEvent -= RoundLimitDeadEffectUpdate;
				GameObject.Destroy(RoundLimitDeadEffect, 2);
				RoundLimitDeadEffect = null;
			}
		}
	}
}
