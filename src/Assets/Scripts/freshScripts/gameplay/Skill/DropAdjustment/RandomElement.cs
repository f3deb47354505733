/// <summary>
/// Active skill that plays the element-change sound, calls the puzzle's ReInitElement2, then saves
/// the game.
/// </summary>
public class RandomElement : ActiveSkill {
	public RandomElement() {
		
	}
	
	public override void Activate(PlayerMonsterInstance playerMonster) {
		AudioController.sfx.Play(Sound1.instance.skill_changeElement);
		Puzzle.instance.ReInitElement2();
		RestoreGameplay.SaveGame(false);
	}
}
