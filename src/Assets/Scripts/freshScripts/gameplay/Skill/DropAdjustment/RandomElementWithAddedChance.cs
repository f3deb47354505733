/// <summary>
/// Active skill that rerolls board elements with one element favored. The constructor stores
/// chancePercent minus 100, so 150 becomes an added 50. Activate passes ActivateChance and
/// DeActivateChance as callbacks to Puzzle.ActivateChangeDropChanceSkill, runs ReInitElement2,
/// deactivates that object, then saves. ActivateChance snapshots a clone of
/// Puzzle.canOnlyHaveThisElement before adding the chance, and DeActivateChance puts that snapshot
/// back. DeActivateChance therefore needs ActivateChance to have run first.
/// </summary>
public class RandomElementWithAddedChance : ActiveSkill {
	int _addChanceElement;
	int _addChancePercent;
	int[] oriChanceArray;
	
	public RandomElementWithAddedChance(int chancePercent, int addChanceElement) {
		_addChancePercent = chancePercent - 100;
		_addChanceElement = addChanceElement;
	}
	
	public override void Activate(PlayerMonsterInstance playerMonster) {
		AudioController.sfx.Play(Sound1.instance.skill_changeElement);
		
		ChangeDropChanceObject changeDropChanceObject = Puzzle.ActivateChangeDropChanceSkill(ActivateChance, DeActivateChance);
		
		Puzzle.instance.ReInitElement2();
		
		Puzzle.DeActivateChangeDropChanceSkill(changeDropChanceObject);
		
		RestoreGameplay.SaveGame(false);
	}
	
	void ActivateChance() {
		oriChanceArray = (int[])Puzzle.canOnlyHaveThisElement.Clone();
		Puzzle.AddDropChanceToElement(_addChancePercent, _addChanceElement);
	}
	
	void DeActivateChance() {
		Puzzle.canOnlyHaveThisElement = oriChanceArray;
	}
}
