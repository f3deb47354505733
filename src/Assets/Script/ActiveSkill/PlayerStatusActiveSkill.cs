/*
 * Base for player-status skills; usable when grouping is 0 or Status allows that group.
 */
using UnityEngine;

//player status using this line
public abstract class PlayerStatusActiveSkill : ActiveSkill
{
	protected int _numOfTurn;
	protected int _id;
	public int _grouping;
		
	public override bool CheckCanUse ()
	{
		if(_grouping == 0){
			return true;
		}
		
		return Status.CanUseThisPlayerStatus(_grouping);
	}
}
