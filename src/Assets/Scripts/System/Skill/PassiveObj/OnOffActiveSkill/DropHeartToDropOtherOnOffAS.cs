/*
 * Group-2 toggle that, through Puzzle's drop-chance system, turns every 6 in
 * Puzzle.canOnlyHaveThisElement into _element and puts the previous array back when deactivated.
 */
using UnityEngine;

public class DropHeartToDropOtherOnOffAS : OnOffActiveSkill {
	private int _element;
	
	public DropHeartToDropOtherOnOffAS(int element){
		onIconIndex = IconIndex.ICON080;
		activeSkillType = ActiveSkillType.OnOffActiveSkill;
		onOffASGroup = 2;
		_element = element;
	}
	
	private ChangeDropChanceObject changeDropChanceObject;
	protected override void ActivateToOn(PlayerMonsterInstance playerMonster) {
		changeDropChanceObject = Puzzle.ActivateChangeDropChanceSkill(
			ActivateDelegate
			, DeactivateDelegate
			, 1
			);
	}
	
	protected override void ActivateToOff() {
		Puzzle.DeActivateChangeDropChanceSkill(changeDropChanceObject);
	}

	void DeactivateDelegate(){
		Puzzle.canOnlyHaveThisElement = canOnlyDropThisElement;
	}

	int[] canOnlyDropThisElement;
	void ActivateDelegate(){
		// Clone keeps a separate copy, so the in-place edits below leave the snapshot intact for
		// DeactivateDelegate.
		canOnlyDropThisElement = (int[])Puzzle.canOnlyHaveThisElement.Clone();

		for (int i=0; i<Puzzle.canOnlyHaveThisElement.Length; i++){
			if (Puzzle.canOnlyHaveThisElement[i] == 6){
				Puzzle.canOnlyHaveThisElement[i] = _element;
			}
		}
	}
}
