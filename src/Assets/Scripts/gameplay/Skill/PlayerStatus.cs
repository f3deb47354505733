public abstract class PlayerStatus : Status {	
	// Index of each player status's loader in Status.restoreStatus, saved first in its save data.
	public enum PlayerStatusSavingCode
	{
		NewPlayerStatusAS = 45
	}
	
	public abstract void Activate();
	
	public virtual void FunctionCalledEachEnemyRound(ref float delayTime) {
		
	}
	
	/// <summary>
	/// Same countdown as EnemyStatus: returns true when turnLeft reaches zero and the status is
	/// deactivated.
	/// </summary>
	public virtual bool FunctionCalledEachEndRound() {
		turnLeft--;
		if (turnLeft <= 0) {
			DeActivate();
			return (true);
		} else {
			return (false);
		}
	}
}
