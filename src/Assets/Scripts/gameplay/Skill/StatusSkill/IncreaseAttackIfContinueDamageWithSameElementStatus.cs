/// <summary>
/// Enemy status that raises damage of one element against its own enemy. Activate stores the enemy,
/// subscribes to the enemy-damage and player-round-start events, sets the icon for elements 1 to 5,
/// and sets grouping to element plus 2. Matching hits are multiplied by 1 plus the bonus. The bonus
/// starts at 0.2 and grows by 0.2 at each player-round event, capped at 1.2: after two events 100
/// damage becomes 160, and the most is 220. Test calculations get the multiplier but do not count
/// as a hit. At round end, a round with no real matching hit unsubscribes and reports expiry;
/// otherwise the flag clears and it stays. New copies only element and id, so copies restart at
/// 0.2. Save writes code 6, element, bonus in truncated hundredths and id.
/// </summary>
public class IncreaseAttackIfContinueDamageWithSameElementStatus : EnemyStatus {
	int _element;
	bool _haveTakenThisElementThisRound;
	EnemyInstance _enemyInstance;
	float currentAttackIncreasePercent = 0.2f;
	const float eachRoundIncreasePercentage = 0.2f;
	
	public IncreaseAttackIfContinueDamageWithSameElementStatus(int element, int id) {
		_element = element;
		this.id = id;
	}
	
	public IncreaseAttackIfContinueDamageWithSameElementStatus(int[] saveArray, ref int saveArrayCounter) {
		_element = saveArray[saveArrayCounter++];
		currentAttackIncreasePercent = saveArray[saveArrayCounter++] / 100f;
		id = saveArray[saveArrayCounter++];
	}
	
	public override void Activate(EnemyInstance enemyInstance) {
		AudioController.sfx.Play(Sound1.instance.useBasicActiveSkill);
		
		turnLeft = 9999999;
		
		switch (_element) {
			case 1:
				iconIndex = IconIndex.ICON072;
				break;
			case 2:
				iconIndex = IconIndex.ICON071;
				break;
			case 3:
				iconIndex = IconIndex.ICON073;
				break;
			case 4:
				iconIndex = IconIndex.ICON070;
				break;
			case 5:
				iconIndex = IconIndex.ICON074;
				break;
		}
		
		_enemyInstance = enemyInstance;
		
		SkillInstance.alterToEnemyDamageEvent += _FunctionCalledDuringEnemyDamage;
		SkillInstance.startProcessPlayerRoundEvent += _FunctionCalledDuringPlayerRound;
		
		grouping = _element + 2;
	}
	
	public override void DeActivate() {
		SkillInstance.alterToEnemyDamageEvent -= _FunctionCalledDuringEnemyDamage;
		SkillInstance.startProcessPlayerRoundEvent -= _FunctionCalledDuringPlayerRound;
	}
	
	public override bool FunctionCalledEachEndRound(EnemyInstance enemyInstance) {
		if (!_haveTakenThisElementThisRound) {
			DeActivate();
			_haveTakenThisElementThisRound = false;
			return true;
		} else {
			_haveTakenThisElementThisRound = false;
			return false;
		}
	}
	
	void _FunctionCalledDuringEnemyDamage(PlayerMonsterInstance attacker, ref float damage, int element, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting, int attackType = -1) {
		if (enemyInstance == _enemyInstance && _element == element) {
			damage *= 1 + currentAttackIncreasePercent;
			if (!isTesting) {
				_haveTakenThisElementThisRound = true;
			}
		}
	}
	
	void _FunctionCalledDuringPlayerRound() {
		currentAttackIncreasePercent += eachRoundIncreasePercentage;
		if (currentAttackIncreasePercent > 1.2f) {
			currentAttackIncreasePercent = 1.2f;
		}
	}
	
	public override EnemyStatus New() {
		IncreaseAttackIfContinueDamageWithSameElementStatus result = new IncreaseAttackIfContinueDamageWithSameElementStatus(_element, id);
		return result;
	}
	
	public override void Save(int[] saveArray, ref int saveArrayCounter) {
		saveArray[saveArrayCounter++] = 6;
		saveArray[saveArrayCounter++] = _element;
		saveArray[saveArrayCounter++] = (int)(currentAttackIncreasePercent * 100);
		saveArray[saveArrayCounter++] = id;
	}
}
