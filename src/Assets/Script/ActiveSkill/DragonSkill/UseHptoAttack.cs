/// <summary>
/// Spends a share of current HP to hit every enemy for a share of max HP, doubled when one enemy
/// remains. It then adds a no-recovery status if its group is free.
/// </summary>
public class UseHptoAttack : PlayerStatusActiveSkill {
	float _damgeUpPercent;
	float _hpPercent;
	bool _considerDefence;
		
	public UseHptoAttack(int numOfTurn, float damgeUpPercent, float hpPercent, bool considerDefence, int id){
		isAttackSkill = true;
		_grouping = 17;
		_numOfTurn = numOfTurn;
		_damgeUpPercent = damgeUpPercent;
		_hpPercent = hpPercent;
		_considerDefence = considerDefence;
		_id = id;
	}
		
	public override bool CheckCanUse (){
		// Refused when current HP is below 2.
		if(PlayerData.mCurrentHP < 2){
			return false;
		}
		return true;
	}
		
	public override void Activate(PlayerMonsterInstance playerMonster){
		
		SkillInstance.skillEffect.largeEffect(playerMonster.mData.mElement, playerMonster.mData.mElement);
		Labyrinth.instance.MinusPlayerHP(-_hpPercent*PlayerData.mCurrentHP);
		if(Labyrinth.BattleZoneEnemy.Count == 1){
			// E.g. max HP 5000 at 0.4 gives one lone enemy 4000 damage, or 2000 to each of several
			// enemies.
			SkillInstance.lab.DamageAllEnemy(PlayerData.mMaxHP*_damgeUpPercent*2f, 0, playerMonster, _considerDefence);
		}
		else{
			SkillInstance.lab.DamageAllEnemy(PlayerData.mMaxHP*_damgeUpPercent, 0, playerMonster, _considerDefence);
		}
		if(Status.CanUseThisPlayerStatus(_grouping)){
			SkillInstance.lab.AddStatus(new CannotRecoverStatus(_numOfTurn, _id), true);
		}
	}
}
