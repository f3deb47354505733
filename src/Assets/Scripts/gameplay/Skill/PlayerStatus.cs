public abstract class PlayerStatus : Status {	
	public abstract void Activate();
	
	public virtual void FunctionCalledEachEnemyRound(ref float delayTime) {
		
	}
	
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
