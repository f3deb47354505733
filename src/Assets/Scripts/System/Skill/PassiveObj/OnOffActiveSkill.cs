/*
 * Base for toggleable active skills where at most one skill per group number is on at a time. Two
 * static lists, kept index-aligned, record each active group and the player slot that switched it
 * on. Activate toggles a group, DisplayOnIcon and DisplayOffIcon show or hide the marker icon on
 * every monster in that group, and subclasses supply ActivateToOn and ActivateToOff to apply and
 * undo their effect. Save and Load write the active slots as a count followed by indices, and Load
 * replays them through the same toggle.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class OnOffActiveSkill : ActiveSkill {
	/// <summary>
	/// Group id set by each subclass constructor; skills with the same value share one on/off slot
	/// and one set of icons.
	/// </summary>
	public int onOffASGroup;
	
	protected IconIndex onIconIndex;
	/// <summary>
	/// activatedGroup[i] and activatedSkillPlayerIndex[i] describe the same activation; every add
	/// and remove touches both lists.
	/// </summary>
	public static List<int> activatedGroup = new List<int>();
	public static List<int> activatedSkillPlayerIndex = new List<int>();

	public static void DeActivateAll(){
		// Each recorded activation is switched off through its owner's skill before both lists are
		// cleared.
		for (int i=0; i<activatedSkillPlayerIndex.Count; i++){
			((OnOffActiveSkill)Labyrinth.LevelPlayerMonster[activatedSkillPlayerIndex[i]].activeSkill).ActivateToOff();
			((OnOffActiveSkill)Labyrinth.LevelPlayerMonster[activatedSkillPlayerIndex[i]].activeSkill).DisplayOffIcon();
		}
		activatedGroup.Clear();
		activatedSkillPlayerIndex.Clear();
	}

	public override void Activate(PlayerMonsterInstance playerMonster) {
		Activate(playerMonster.arrayIndex);

		// Only this player-facing path saves; Load calls the private overload, so replaying a save
		// does not save again.
		RestoreGameplay.SaveGame(false);
	}
	
	private void Activate(int playerArrayIndex){
		bool haveActive = false;
		int activateIndex = -1;
		// Finding the group means it is on, whichever player turned it on. That holder is switched
		// off and the current player is not switched on. Example: lists [4] and [2], and player 5
		// in group 4 presses: the entry is removed and player 2's skill goes off.
		for (int i=0; i<activatedGroup.Count; i++) {
			if (activatedGroup[i] == onOffASGroup){
				haveActive = true;
				activateIndex = activatedSkillPlayerIndex[i];

				activatedGroup.RemoveAt(i);
				activatedSkillPlayerIndex.RemoveAt(i);

				break;
			}
		}

		// Because a found entry is removed, a group never appears twice in activatedGroup.
		if (haveActive){
			DisplayOffIcon();
			((OnOffActiveSkill)Labyrinth.LevelPlayerMonster[activateIndex].activeSkill).ActivateToOff();
		} else {
			DisplayOnIcon();
			activatedGroup.Add(onOffASGroup);
			activatedSkillPlayerIndex.Add(playerArrayIndex);
			((OnOffActiveSkill)Labyrinth.LevelPlayerMonster[playerArrayIndex].activeSkill).ActivateToOn(Labyrinth.LevelPlayerMonster[playerArrayIndex]);
		}
	}

	public void CreateIcon(PlayerMonsterInstance playerMonsterInstance){
		playerMonsterInstance.onOffActiveSkillT = Icon.Create(playerMonsterInstance.myT, onIconIndex, IconAnchor.MiddleCenter).transform;
		// Offset 0.12 up and right of the monster. The monster's own z is subtracted so that,
		// added back to it, the result gives the text layer depth. The icon starts hidden until
		// its group is switched on.
		playerMonsterInstance.onOffActiveSkillT.localPosition = 
			new Vector3(1.2e-1f, 1.2e-1f, GUILib.getLayerZPos(GUIDepthLayer.textLayer) - playerMonsterInstance.myT.position.z);
		playerMonsterInstance.onOffActiveSkillT.GetComponent<Icon>().SetVisibility(false);
	}
	
	void DisplayOnIcon(){
		for (int i=0; i<Labyrinth.LevelPlayerMonster.Count; i++){
			// The type check comes before the cast, so monsters with other kinds of active skill
			// are skipped.
			if (Labyrinth.LevelPlayerMonster[i].activeSkill != null && Labyrinth.LevelPlayerMonster[i].activeSkill.activeSkillType == ActiveSkillType.OnOffActiveSkill && 
			    ((OnOffActiveSkill)Labyrinth.LevelPlayerMonster[i].activeSkill).onOffASGroup == onOffASGroup) {
				Labyrinth.LevelPlayerMonster[i].onOffActiveSkillT.GetComponent<Icon>().SetVisibility(true);
			}
		}
	}
	
	void DisplayOffIcon(){
		for (int i=0; i<Labyrinth.LevelPlayerMonster.Count; i++){
			if (Labyrinth.LevelPlayerMonster[i].activeSkill != null && Labyrinth.LevelPlayerMonster[i].activeSkill.activeSkillType == ActiveSkillType.OnOffActiveSkill && 
			    ((OnOffActiveSkill)Labyrinth.LevelPlayerMonster[i].activeSkill).onOffASGroup == onOffASGroup) {
				Labyrinth.LevelPlayerMonster[i].onOffActiveSkillT.GetComponent<Icon>().SetVisibility(false);
			}
		}
	}

	public static void ReInit(){
		for (int i=0; i<Labyrinth.LevelPlayerMonster.Count; i++){
			if (Labyrinth.LevelPlayerMonster[i].onOffActiveSkillT != null){
				// Destroys the icons and clears state without calling ActivateToOff, so effects
				// applied by skills that are on are not undone here.
				GameObject.Destroy(Labyrinth.LevelPlayerMonster[i].onOffActiveSkillT.gameObject);
			}
		}

		activatedGroup.Clear();
		activatedSkillPlayerIndex.Clear();

		if (Puzzle.changeDropChanceObject != null){
			Puzzle.changeDropChanceObject.Clear();
		}
	}

	public static void Save(int[] _intArray, ref int _intArrayCounter){
		// Layout is the count, then one player slot per activation in list order; slots [1, 3]
		// write 2, 1, 3.
		_intArray[_intArrayCounter++] = activatedGroup.Count;
		for (int i=0; i<activatedGroup.Count; i++){
			_intArray[_intArrayCounter++] = activatedSkillPlayerIndex[i];
		}
	}

	public static void Save(int[] _intArray, ref int _intArrayCounter, bool[] excludeThesePlayers){
		// The first pass counts the kept entries, so the count written matches the number of
		// indices the second pass writes.
		int count = 0;
		for (int i=0; i<activatedGroup.Count; i++){
			if (!excludeThesePlayers[activatedSkillPlayerIndex[i]]){
				count++;
			}
		}
		
		_intArray[_intArrayCounter++] = count;
		for (int i=0; i<activatedGroup.Count; i++){
			if (!excludeThesePlayers[activatedSkillPlayerIndex[i]]){
				Debug.Log(activatedSkillPlayerIndex[i] + " " + Labyrinth.LevelPlayerMonster[activatedSkillPlayerIndex[i]].arrayIndex);
				_intArray[_intArrayCounter++] = Labyrinth.LevelPlayerMonster[activatedSkillPlayerIndex[i]].arrayIndex;
			}
		}
	}
	
	/// <summary>
	/// Expects empty lists beforehand, as after ReInit or DeActivateAll; a group already on would
	/// be toggled off instead.
	/// </summary>
	public static void Load(int[] _intArray, ref int _intArrayCounter){
		int num = _intArray[_intArrayCounter++];
		for (int i=0; i<num; i++){
			int thisIndex = _intArray[_intArrayCounter++];
			((OnOffActiveSkill)Labyrinth.LevelPlayerMonster[thisIndex].activeSkill).Activate(thisIndex);
		}
	}
	
	protected abstract void ActivateToOn(PlayerMonsterInstance playerMonster);
	protected abstract void ActivateToOff();
}
