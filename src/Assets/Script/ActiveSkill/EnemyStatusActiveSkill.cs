//enemy status using this line
public abstract class EnemyStatusActiveSkill : ActiveSkill {
	protected int _numOfTurn;
	protected int _id;
	protected int _grouping;

	/// <summary>
	/// While true, every enemy-status skill is refused whatever its grouping.
	/// </summary>
	public static bool blockedEnemyStatusActiveSkill = false;
	
	public override bool CheckCanUse ()
	{
		if(blockedEnemyStatusActiveSkill){
			return false;
		}
		// Grouping 0 skips the group check.
		if(_grouping == 0){
			return true;
		}
		return Status.CanUseThisEnemyStatus(_grouping);
	}
		
}
