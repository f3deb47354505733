/// <summary>
/// Player status that cuts damage the player takes. While subscribed, between Activate and
/// DeActivate, it multiplies incoming damage by 1 minus the percentage, so 0.25 turns 400 into 300.
/// It skips hits that IgnoreDamageType marks as ignoring active-skill reductions. The sound plays
/// only on non-testing hits. Both subscribing and unsubscribing are followed by
/// Labyrinth.CalculateDisplayKiller, and expiry uses the base countdown. Save writes code 0, the
/// percentage in ten-thousandths, turns and id.
/// </summary>
public class ReducePlayerDamageTakenStatus : PlayerStatus {
	float _reducePercentage;
	
	public ReducePlayerDamageTakenStatus(int numOfTurn, float reducePercentage, int id) {
		turnLeft = numOfTurn;
		_reducePercentage = reducePercentage;
		this.id = id;
	}
	
	public ReducePlayerDamageTakenStatus(int[] saveArray, ref int saveArrayCounter) {
		_reducePercentage = saveArray[saveArrayCounter++] / 10000f;
		turnLeft = saveArray[saveArrayCounter++];
		id = saveArray[saveArrayCounter++];
	}
	
	public override void Activate() {
		iconIndex = IconIndex.ICON003;
		SkillInstance.alterToPlayerDamageEvent += functionCalledWhenPlayerTakeDamage;
		grouping = 1;
		
		Labyrinth.CalculateDisplayKiller();
	}
	
	public override void DeActivate() {
		SkillInstance.alterToPlayerDamageEvent -= functionCalledWhenPlayerTakeDamage;
		Labyrinth.CalculateDisplayKiller();
	}
	
	void functionCalledWhenPlayerTakeDamage(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting) {
		if (IgnoreDamageType.IsIgnoreReduceDamageForActiveSkill(ignoreReduceDamage)) {
			return;
		}
		if (!isTesting) {
			AudioController.sfx.Play(Sound1.instance.mitigateDefenceEachRound);
		}
		damage *= 1 - _reducePercentage;
	}
	
	public override void Save(int[] saveArray, ref int saveArrayCounter) {
		saveArray[saveArrayCounter++] = 0;
		saveArray[saveArrayCounter++] = (int)(_reducePercentage * 10000);
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
	}
}
