/// <summary>
/// Adds a status that hooks every player attack. On each attack it sets every party monster's aim
/// power to 0 while more than one turn remains. On the last turn it instead multiplies the aim
/// power of each monster whose element was erased that round. The factor is saved and restored as
/// whole hundredths.
/// </summary>
public class SaverPower : PlayerStatusActiveSkill {
	
	float _damgeUpPercent;
		
	public SaverPower(int numOfTurn, float damgeUpPercent, int id){
		_grouping = 16;
		_numOfTurn = numOfTurn;
		_damgeUpPercent = damgeUpPercent;
		_id = id;
	}
		
	public override void Activate(PlayerMonsterInstance playerMonster){
		PlayerStatus p = new SaverPowerStatus(_numOfTurn, _damgeUpPercent, _id);
		SkillInstance.lab.AddStatus(p, true);
	}	
}


public class SaverPowerStatus : PlayerStatus{
	float _damgeUpPercent;
		
	public SaverPowerStatus(int numOfTurn, float damgeUpPercent, int id){
		turnLeft = numOfTurn;
		_damgeUpPercent = damgeUpPercent;
		this.id = id;
	}
		
	public SaverPowerStatus(int[] saveArray, ref int saveArrayCounter){
		turnLeft = saveArray[saveArrayCounter++];
		// Hundredths back to a factor: a saved 250 becomes 2.5.
		_damgeUpPercent = saveArray[saveArrayCounter++]/100f;
		id = saveArray[saveArrayCounter++];
	}
		
	public override void Activate(){
		iconIndex = IconIndex.ICON112;
		grouping = 16;
		SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
	}
		
	public override void DeActivate()
	{
		SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
	}
		
	void PerformPlayerAttackFunc(){
		// Last turn only: e.g. aim power 1200 with factor 3 becomes 3600.
		if(turnLeft == 1){
			bool done = false;
			for(int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i ++){
				if(Puzzle.haveErasedEachRound[Labyrinth.LevelPlayerMonster[i].mData.mElement]){
					Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= _damgeUpPercent;
					Labyrinth.LevelPlayerMonster[i].JumpDigital();
					done = true;
				}
			}
			// The sound and the delayed attack are triggered only if at least one monster was
			// boosted.
			if(done){
				AudioController.sfx.Play(Sound1.instance.skill_multiplyDamage);
				Labyrinth.delayPlayerAttack = true;
			}
		}
		else{
			for(int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i ++){
				Labyrinth.LevelPlayerMonster[i].mData.mAimPower = 0;
			}
		}

	}
		
	public override void Save(int[] saveArray, ref int saveArrayCounter){
		saveArray[saveArrayCounter++] = 38;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = (int)(_damgeUpPercent*100f);
		saveArray[saveArrayCounter++] = id;
	}
}
