using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

// The battle's save/restore state and statistics. A component of the GamePlay scene, which stays loaded
// between battles: Awake marks the scene ready, StartGame starts (or restores) a battle, End closes it.
// The battle state is saved as one int array under GAMEPLAY_DATA_ALL, so that a battle interrupted by
// closing the game is offered for restore at the next boot (BootLoader's restore flow).
public class RestoreGameplay : MonoBehaviour
{
	// An enemy of the current wave as it was saved.
	public class EnemyInfo
	{
		public int monsterIndex, evolved, readyRound, numOfStatus;
		public float startX, currentHP;
		public EnemyStatus[] enemyStatus;
		public int[] enemyAttribute, enemyTrait;
	}

	delegate void Part(int[] array, ref int counter);

	#region State
	const float moveTime = 5f;	// seconds a finger may move the stones each round, before skills change it
	public static bool isReady, isFirstTime, isRestoring, useNewEnemy, reduceEnemyRound;
	public static int gameState = -1;	// GameState.menu during a battle, 1 won, 2 lost, 3 lost without retry, -1 no battle
	public static int randomSeed, currentWaveIndex1, numCalledSave, errorCode, moveGemRound;
	public static readonly int randomInt = new System.Random().Next(1, 1000);
	public static EnemyInfo[] tmpEnemyInfo = new EnemyInfo[0];
	public static Transform gameObjectDestoryEachGameT, gameObjectDisableEachGameT, skillEffectDestoryWhenDeactivateT;

	static bool playing, enemyRoundPending, loading;
	static float startTime;
	static int[] data;
	static int at;
	#endregion

	#region Statistics
	public static int eatGemRound, waveMovedTime, retryTime, dieTime, monsterAttackTime;
	public static int maxCombo, maxComboMultiplier, maxPlayerAttack;
	public static int minDamageTaken, maxDamageTaken, totalDamageTaken, playerDamageTakenCount, totalRecoverTime;
	public static int minDamageToEnemy, maxDamageToEnemy, totalDamageToEnemy, totalDamageCountToEnemy, totalEnemyNum;
	public static int minNormalDamageDealByPlayer, maxNormalDamageDealByPlayerInt, numOfEqualPointMoveGem, numOfStringLineMoveGem;
	public static float minHP, minRecoverHP, maxRecoverHP, totalRecoverHP, totalEnemyInitHP;
	public static float maxAttackPerRoundDuringBossWave, maxAttackCurrentRoundDuringBossWave;
	public static int[] SkillUsedTime, playerAttackTime, totalNormalDamageDealByPlayer, totalSkillDamageDealByPlayer;
	public static int[] maxNormalDamageDealByPlayer, fullAttackCount, InstantSkillDamage, activeAttackNumMax;
	public static int[] enemyAttackRoundPerWave, maxDamageTakenPerWave, maxComboPerWave, maxPlayerAttackPerWave;
	public static float[] enemyDamageTakenPerWave, minPlayerHPPerWave;
	#endregion

	void Awake()
	{
		gameObjectDestoryEachGameT = new GameObject("DestoryEachGame").transform;
		skillEffectDestoryWhenDeactivateT = new GameObject("SkillEffectDestoryWhenDeactivate").transform;
		isFirstTime = true;
		playing = false;
		gameState = -1;
		isReady = true;
	}

	#region Battle
	public static void StartGame()
	{
		// A battle is restored only when resuming is allowed and a save exists. Setting the flag
		// makes later starts resume too, until End clears both the flag and the save.
		isRestoring = Game.restoreOnResume && !string.IsNullOrEmpty(Game.runtimeData.gamePlayData);
		Game.restoreOnResume = true;
		ResetStatistics();
		if (!isRestoring)
		{
			Game.SetCurrentWaveIndex(0);
		}
		gameObjectDisableEachGameT.gameObject.SetActive(true);
		Puzzle.oriTimeBarCountDownTime = Puzzle.timeBarCountDownTime = moveTime;
		if (isFirstTime)
		{
			Puzzle.puzzleGemsCounter = 0;
			Puzzle.instance.MyStart();
		}
		else
		{
			Puzzle.ReInit();
			Puzzle.ResetPuzzleImmediate();
		}
		Labyrinth.instance.MyStart();
		isFirstTime = false;

		int limitedTurns = Game.runtimeData.currentFloor.limitedTurns;
		FloorAttribute.cannotRetry = false;
		FloorAttribute.currentFloorAttribute = limitedTurns > 0 ? FloorAttribute.initFloorAttribute[1](limitedTurns) : null;
		playing = true;
		startTime = Time.time;
		if (isRestoring)
		{
			Watchdog.Log("[RestoreGameplay] restoring the battle at wave " + Game.runtimeData.currentWaveIndex);
			// Transfer reads here rather than writes because loading is set. It runs after the
			// puzzle, team and floor attribute exist, since it fills them in.
			data = Array.ConvertAll(Game.runtimeData.gamePlayData.Split(','), int.Parse);
			at = 0;
			loading = true;
			Transfer();
			loading = false;
			Labyrinth.playerHP_JText.text = (int)PlayerData.mCurrentHP + "/" + (int)PlayerData.mMaxHP;
			Labyrinth.newHPBar.ChangeToInstantly(PlayerData.mCurrentHP / PlayerData.mMaxHP);
			Labyrinth.money_JText.text = Labyrinth.totalGotMoney.ToString();
			Labyrinth.itemAmount_JText.text = Labyrinth.totalGotItem.ToString();
		}
		else if (FloorAttribute.currentFloorAttribute != null)
		{
			// A restored battle activates its floor attribute through ActivateFromRestore inside
			// Transfer instead.
			FloorAttribute.currentFloorAttribute.Activate();
		}
		// Seeding comes after Transfer, which restores randomSeed, so a restored battle draws the
		// same numbers as before.
		RandLib.SetSeedForAll(randomSeed);
		if (!isRestoring)
		{
			CoroutineControl.instance.StartCoroutine(AddTutorial(Game.runtimeData.currentFloor.floorId));
		}
	}

	// The guided battles of a new player's first floors (the tutorial lasts until floor 6), one lesson a floor: the elements,
	// hearts and the enemy's attack, the enemy's countdown and hearts, a long drag, a locked target and a five-stone match, an
	// active skill. The server stand-in gives these floors waves that fit their lesson (tutorialWaves).
	static readonly Type[] tutorials = { typeof(FirstTutorial), typeof(SecondTutorial), typeof(ThirdTutorial), typeof(ForthTutorial), typeof(FifthTutorial) };

	// A frame after the start, once the battle has put the menu's camera away (the tutorial's dialogs bring it back). Past
	// floor 7 a floor's own step may be a boss lesson (BossTutorial): a text before its boss and one after, named after the step.
	static IEnumerator AddTutorial(int floorId)
	{
		yield return null;
		TutorialController.Step step = TutorialController.currentStep;
		// Boss lessons are not gated by tutorialMode. They run for any step in this range of the
		// enum.
		if (step >= TutorialController.Step.PHASE_SPECIAL_BOSS1 && step < TutorialController.Step.PHASE_OVER)
		{
			Watchdog.Log("[RestoreGameplay] boss tutorial " + step);
			new GameObject("Tutorial").AddComponent<BossTutorial>().Set(1, 1, new[] { step + "_1", step + "_2" });
			Tutorial.instance.showTutorial();
			yield break;
		}
		// Only floors 1 to 5 have a lesson, at tutorials[floorId - 1].
		if (!Game.tutorialMode || floorId < 1 || floorId > tutorials.Length)
			yield break;
		Watchdog.Log("[RestoreGameplay] tutorial " + tutorials[floorId - 1].Name);
		new GameObject("Tutorial").AddComponent(tutorials[floorId - 1]);
		Tutorial.instance.showTutorial();
	}

	// Sizes and clears the statistics; the per-wave arrays hold one entry per wave of the floor.
	static void ResetStatistics()
	{
		int waves = Game.runtimeData.currentFloor.waves.Count;
		// GameState.menu is the value that means a battle is under way. Save and SaveGame check
		// it.
		gameState = GameState.menu;
		currentWaveIndex1 = -1;
		useNewEnemy = true;
		reduceEnemyRound = enemyRoundPending = false;
		numCalledSave = errorCode = moveGemRound = 0;
		tmpEnemyInfo = new EnemyInfo[0];
		eatGemRound = waveMovedTime = retryTime = dieTime = monsterAttackTime = 0;
		maxCombo = maxComboMultiplier = maxPlayerAttack = 0;
		maxDamageTaken = totalDamageTaken = playerDamageTakenCount = totalRecoverTime = 0;
		maxDamageToEnemy = totalDamageToEnemy = totalDamageCountToEnemy = totalEnemyNum = 0;
		maxNormalDamageDealByPlayerInt = numOfEqualPointMoveGem = numOfStringLineMoveGem = 0;
		// The minimums start at MaxValue to mean "none yet". SetAntiCheatingData reports that as
		// 0.
		minDamageTaken = minDamageToEnemy = minNormalDamageDealByPlayer = int.MaxValue;
		minHP = minRecoverHP = float.MaxValue;
		maxRecoverHP = totalRecoverHP = totalEnemyInitHP = maxAttackPerRoundDuringBossWave = maxAttackCurrentRoundDuringBossWave = 0;
		// There is one entry per team slot. Six slots match cardCD in SetAntiCheatingData.
		SkillUsedTime = new int[6];
		playerAttackTime = new int[6];
		totalNormalDamageDealByPlayer = new int[6];
		totalSkillDamageDealByPlayer = new int[6];
		maxNormalDamageDealByPlayer = new int[6];
		fullAttackCount = new int[6];
		InstantSkillDamage = new int[6];
		activeAttackNumMax = new int[6];
		enemyAttackRoundPerWave = new int[waves];
		maxDamageTakenPerWave = new int[waves];
		maxComboPerWave = new int[waves];
		maxPlayerAttackPerWave = new int[waves];
		enemyDamageTakenPerWave = new float[waves];
		minPlayerHPPerWave = new float[waves];
	}

	// Closes the battle: victory goes to the result, a quit or a give-up to the defeat flow, neither
	// only closes it (the caller leads on).
	public static void End(bool victory, bool quit = false, bool gaveUp = false)
	{
		// A second call is a no-op, for example when the delayed End runs after an earlier one.
		if (!playing || !isReady)
		{
			return;
		}
		// This must run while the team still exists, since cardCD and the team data read it.
		SetAntiCheatingData();
		playing = false;
		isRestoring = reduceEnemyRound = enemyRoundPending = false;
		gameState = -1;
		Game.restoreOnResume = false;
		// Clearing the saved data keeps the next boot from offering this finished battle for
		// restore.
		Game.SetGamePlayData(string.Empty);
		Game.SetGamePlayOverrideData(string.Empty);
		GameStateManager.Flush();

		SkillInstance.ExitGameplayEvent();
		OnOffActiveSkill.DeActivateAll();
		Labyrinth.DeActivateAllStatus();
		foreach (PlayerMonsterInstance member in Labyrinth.LevelPlayerMonster)
		{
			Destroy(member.myT.gameObject);
			Destroy(member);
		}
		Labyrinth.LevelPlayerMonster.Clear();
		Labyrinth.BattleZoneEnemy.Clear();
		DestroyChildren(gameObjectDestoryEachGameT);
		DestroyChildren(skillEffectDestoryWhenDeactivateT);
		gameObjectDisableEachGameT.gameObject.SetActive(false);

		if (victory)
		{
			Core.GamePlayVictory();
		}
		else if (quit || gaveUp)
		{
			Core.GamePlayDefeat();
		}
		else
		{
			MenuLayer.SetCamera(enabled: true);
			MenuLayer.EnableMenuBackground();
		}
	}

	public static IEnumerator End(float delay, bool victory)
	{
		yield return new WaitForSeconds(delay);
		End(victory);
	}

	static void DestroyChildren(Transform parent)
	{
		for (int i = parent.childCount - 1; i >= 0; i--)
		{
			Destroy(parent.GetChild(i).gameObject);
		}
	}

	// The menu layer (dialogs, pause menu) is shown over the battle only while it is needed. While it shows, the battle's
	// buttons are behind the block mask (as the tutorials keep them under their dialogs); after it, as their count says.
	public static void EnableMenu()
	{
		MenuLayer.SetCamera(enabled: true);
		GUILibObject.DisableGUIButton2();
	}

	public static void DisableMenu()
	{
		if (playing)
		{
			MenuLayer.SetCamera(enabled: false);
		}
		// A negative counter means the buttons are to stay disabled.
		if (GUILibObject._enableGUIButtonCounter >= 0)
		{
			GUILibObject.EnableGUIButton2();
		}
	}

	public static IEnumerator DisableMenu(float delay)
	{
		yield return new WaitForSeconds(delay);
		DisableMenu();
	}

	// A new seed for the floor just entered; the battle's random streams follow it round by round.
	public static void SetRandomNum()
	{
		// Ints use an exclusive max, so the seed is 1..int.MaxValue - 1.
		randomSeed = UnityEngine.Random.Range(1, int.MaxValue);
		RandLib.SetSeedForAll(randomSeed);
	}
	#endregion

	#region Saving
	// The round the player has begun moving gems in is saved as pending, so that a restore lets the
	// enemies take their turn instead of giving the move back.
	public static void AddEnemyRoundToSave()
	{
		enemyRoundPending = true;
		Save(true);
	}

	public static void SaveGame(bool flush = false)
	{
		// The pending flags survive only for saves made during a puzzle round of a running battle.
		if (!Puzzle.duringPuzzleRound || gameState != GameState.menu)
		{
			enemyRoundPending = reduceEnemyRound = false;
		}
		Save(flush);
	}

	static void Save(bool flush)
	{
		// Outside a battle, or while isRestoring is set, nothing is written.
		if (!playing || isRestoring)
		{
			return;
		}
		numCalledSave++;
		// The state is written into a 16384-int buffer, then trimmed to the length written.
		data = new int[1 << 14];
		at = 0;
		Transfer();
		Array.Resize(ref data, at);
		Game.SetGamePlayData(GameStateManager.IntArrayToString(data));
		if (flush)
		{
			GameStateManager.Flush();
		}
	}

	// Writes the battle state into data, or reads it back (loading), in one order.
	static void Transfer()
	{
		// These first fields are read into locals, so that on load they can be compared with the
		// current state before use.
		int wave = Game.runtimeData.currentWaveIndex, pending = enemyRoundPending || reduceEnemyRound ? 1 : 0;
		int restores = Game.runtimeData.restoreCount;
		float hp = PlayerData.mCurrentHP, played = Time.time - startTime;
		S(ref wave); S(ref pending); S(ref restores); S(ref hp); S(ref played);
		if (loading)
		{
			// When the saved wave differs from the current one, the saved enemies are not reused.
			useNewEnemy = wave != Game.runtimeData.currentWaveIndex;
			reduceEnemyRound = pending == 1;
			Game.runtimeData.restoreCount = restores + 1;
			PlayerData.mCurrentHP = hp;
			// This keeps the played time running. For example, 120 s played and Time.time 10 gives
			// startTime -110.
			startTime = Time.time - played;
		}
		// From here on, read and write order must match exactly. Adding, removing or moving a
		// field misreads every field after it in existing saves.
		S(ref gameState); S(ref randomSeed); S(ref moveGemRound); S(ref currentWaveIndex1); S(ref errorCode);
		S(ref Labyrinth.totalGotMoney); S(ref Labyrinth.totalGotItem); S(ref Labyrinth.currentMoney);
		S(ref eatGemRound); S(ref waveMovedTime); S(ref retryTime); S(ref dieTime); S(ref monsterAttackTime);
		S(ref maxCombo); S(ref maxComboMultiplier); S(ref maxPlayerAttack);
		S(ref minDamageTaken); S(ref maxDamageTaken); S(ref totalDamageTaken); S(ref playerDamageTakenCount); S(ref totalRecoverTime);
		S(ref minDamageToEnemy); S(ref maxDamageToEnemy); S(ref totalDamageToEnemy); S(ref totalDamageCountToEnemy); S(ref totalEnemyNum);
		S(ref minNormalDamageDealByPlayer); S(ref maxNormalDamageDealByPlayerInt); S(ref numOfEqualPointMoveGem); S(ref numOfStringLineMoveGem);
		S(ref minHP); S(ref minRecoverHP); S(ref maxRecoverHP); S(ref totalRecoverHP); S(ref totalEnemyInitHP);
		S(ref maxAttackPerRoundDuringBossWave); S(ref maxAttackCurrentRoundDuringBossWave);
		S(ref SkillUsedTime); S(ref playerAttackTime); S(ref totalNormalDamageDealByPlayer); S(ref totalSkillDamageDealByPlayer);
		S(ref maxNormalDamageDealByPlayer); S(ref fullAttackCount); S(ref InstantSkillDamage); S(ref activeAttackNumMax);
		S(ref enemyAttackRoundPerWave); S(ref maxDamageTakenPerWave); S(ref maxComboPerWave); S(ref maxPlayerAttackPerWave);
		S(ref enemyDamageTakenPerWave); S(ref minPlayerHPPerWave);

		// The board holds 30 gems, saved as element and level each.
		for (int i = 0; i < 30; i++)
		{
			PuzzleGem gem = Puzzle.puzzleGems[i];
			int element = gem.element, lv = gem.lv;
			S(ref element); S(ref lv);
			if (loading)
			{
				gem.lv = lv;
				gem.changeElement(element);
			}
		}

		// The team count is not saved, so the team on load must have the same members in the same
		// order.
		foreach (PlayerMonsterInstance member in Labyrinth.LevelPlayerMonster)
		{
			int round = member.mData.currentActiveSkillRound;
			S(ref round);
			member.mData.currentActiveSkillRound = round;
			if (loading && round == 0 && member.activeSkill != null && member.overrideActiveSkills == null)
			{
				member.MakeCDZeroWithEffect();	// charged when saved: the countdown, stopped at 0, would not charge it again
			}
			// This field is present only when overrideActiveSkillCD is non-null, so that must hold
			// the same on load as when saved.
			if (member.overrideActiveSkillCD != null)
			{
				S(ref member.overrideActiveSkillCD);
			}
			ActiveSkill skill = member.activeSkill;
			// A block is written even without a skill (length 0), so the layout is the same for
			// every member.
			Block((int[] a, ref int c) => { if (skill != null) skill.Save(a, ref c); }, (int[] a, ref int c) => { if (skill != null) skill.Load(a, ref c); });
		}
		Block(OnOffActiveSkill.Save, OnOffActiveSkill.Load);

		int good = Labyrinth.statusCounter, bad = Labyrinth.statusBadCounter;
		S(ref good); S(ref bad);
		for (int i = 0; i < good + bad; i++)
		{
			bool isGood = i < good;
			// On load there is no status to save; only the load lambda runs, and it builds one
			// from the data.
			Status status = loading ? null : isGood ? Labyrinth.status[i] : Labyrinth.statusBad[i - good];
			Block((int[] a, ref int c) => status.Save(a, ref c), (int[] a, ref int c) =>
			{
				// The first int of the block picks the restore function. A null result is dropped.
				PlayerStatus loaded = (PlayerStatus)Status.restoreStatus[a[c++]](a, ref c);
				if (loaded == null) return;
				if (isGood) Labyrinth.instance.AddStatus(loaded, false);
				else Labyrinth.instance.AddStatusBad(loaded, false);
			});
		}

		if (!loading)
		{
			// Only living enemies are saved.
			tmpEnemyInfo = Labyrinth.BattleZoneEnemy.Where(enemy => !enemy.isDead).Select(Info).ToArray();
		}
		int enemies = tmpEnemyInfo.Length;
		S(ref enemies);
		if (loading)
		{
			tmpEnemyInfo = new EnemyInfo[enemies];
		}
		for (int i = 0; i < enemies; i++)
		{
			EnemyInfo info = loading ? tmpEnemyInfo[i] = new EnemyInfo() : tmpEnemyInfo[i];
			S(ref info.monsterIndex); S(ref info.evolved); S(ref info.readyRound); S(ref info.startX); S(ref info.currentHP);
			S(ref info.enemyAttribute); S(ref info.enemyTrait);
			S(ref info.numOfStatus);
			EnemyStatus[] statuses = loading ? new EnemyStatus[info.numOfStatus] : info.enemyStatus;
			for (int j = 0; j < info.numOfStatus; j++)
			{
				int k = j;
				Block((int[] a, ref int c) => statuses[k].Save(a, ref c), (int[] a, ref int c) => statuses[k] = (EnemyStatus)Status.restoreStatus[a[c++]](a, ref c));
			}
			if (loading)
			{
				// Statuses whose restore returned null are dropped, and the count is made to fit.
				info.enemyStatus = statuses.Where(status => status != null).ToArray();
				info.numOfStatus = info.enemyStatus.Length;
			}
		}

		FloorAttribute floorAttribute = FloorAttribute.currentFloorAttribute;
		if (floorAttribute != null)
		{
			// This block exists only when the floor has limited turns. StartGame creates the
			// attribute from the floor before Transfer, so save and load agree.
			Block(floorAttribute.Save, floorAttribute.ActivateFromRestore);
		}
	}

	static EnemyInfo Info(EnemyInstance enemy)
	{
		EnemyInfo info = new EnemyInfo();
		info.monsterIndex = enemy.mData.monsterIndex;
		info.evolved = enemy.evolved;
		info.readyRound = enemy.mData.mReadyRound;
		info.startX = enemy.x;
		info.currentHP = enemy.mData.mCurrentHP;
		if (enemy.mData.enemyAttribute != null) info.enemyAttribute = Sub(enemy.mData.enemyAttribute.Save);
		if (enemy.trait != null) info.enemyTrait = Sub(enemy.trait.Save);
		info.enemyStatus = enemy.myStatus.Take(enemy.myStatusCounter).ToArray();
		info.numOfStatus = info.enemyStatus.Length;
		return info;
	}

	// What a Save that writes its own length first wrote, without that length (null if it wrote none).
	static int[] Sub(Part save)
	{
		int[] buffer = new int[256];
		int count = 0;
		save(buffer, ref count);
		// buffer[0] is the length. A save writing 3,a,b,c returns [a,b,c]. The save must fit in
		// 256 ints.
		return buffer[0] == 0 ? null : buffer.Skip(1).Take(buffer[0]).ToArray();
	}

	// A part saved by its own code, behind its length, so a reader that reads less or more stays in step.
	static void Block(Part save, Part load)
	{
		if (loading)
		{
			// With at 10 and data[10] 4, the content is 11..14 and at becomes 15. This happens
			// whatever load consumed, and load is skipped for length 0.
			int end = at + 1 + data[at], counter = at + 1;
			if (end > counter) load(data, ref counter);
			at = end;
		}
		else
		{
			int start = at++;
			save(data, ref at);
			// The length slot is reserved first and filled in once the content size is known.
			data[start] = at - start - 1;
		}
	}

	static void S(ref int value)
	{
		if (loading) value = data[at++];
		else data[at++] = value;
	}

	static void S(ref float value)
	{
		// The float is stored as its bit pattern, so it round-trips exactly.
		int bits = BitConverter.SingleToInt32Bits(value);
		S(ref bits);
		value = BitConverter.Int32BitsToSingle(bits);
	}

	static void S(ref int[] values)
	{
		// Null and empty arrays are both saved as length 0, and both load as null.
		int length = values == null ? 0 : values.Length;
		S(ref length);
		if (loading) values = length == 0 ? null : new int[length];
		for (int i = 0; i < length; i++) S(ref values[i]);
	}

	static void S(ref float[] values)
	{
		// Float arrays must be non-null. They load at their saved length.
		int length = values.Length;
		S(ref length);
		if (loading) values = new float[length];
		for (int i = 0; i < length; i++) S(ref values[i]);
	}

	// The team after a skill merged monsters (MonstersIntegrationAS): "pic|card" per member but the helper.
	public static void SaveOverrideData()
	{
		List<string> members = new List<string>();
		foreach (PlayerMonsterInstance member in Labyrinth.LevelPlayerMonster)
		{
			// Slot 5 is skipped.
			if (member._team == 5) continue;
			Card card = member.mData.mData;
			members.Add(string.Join("|", member.mData.overridePic, card.cardId, card.monsterId, card.exp, card.level, card.skillLevel, card.created, card.bonus));
		}
		Game.SetGamePlayOverrideData(string.Join(",", members.ToArray()));
	}

	public static void LoadOverrideData(ref Card[] cards, ref int[] pics)
	{
		string saved = Game.runtimeData.gamePlayOverrideData;
		if (string.IsNullOrEmpty(saved))
		{
			return;
		}
		string[] members = saved.Split(',');
		cards = new Card[members.Length];
		// pics always has 6 slots, so at most 6 members may be saved.
		pics = new int[6];
		for (int i = 0; i < members.Length; i++)
		{
			string[] fields = members[i].Split('|');
			pics[i] = int.Parse(fields[0]);
			cards[i] = new Card(fields.Skip(1).ToArray());
		}
	}
	#endregion

	// Copies the statistics into the anti-cheat data that floor clear, fail and retry send.
	public static void SetAntiCheatingData()
	{
		Game.RuntimeData d = Game.runtimeData;
		List<PlayerMonsterInstance> team = Labyrinth.LevelPlayerMonster;
		d.eatGemRound = eatGemRound;
		d.waveMovedTime = waveMovedTime;
		d.retryTime = retryTime;
		d.dieTime = dieTime;
		d.monsterAttackTime = monsterAttackTime;
		d.SkillUsedTime = string.Join(",", SkillUsedTime);
		d.gameplayTime = (int)(Time.time - startTime);
		d.numOfwave = currentWaveIndex1 + 1;
		d.monsterNum = d.totalEnemyNum = totalEnemyNum;
		// The current HP counts too, since it may be lower than any minimum recorded.
		d.minHP = (int)Mathf.Min(minHP, PlayerData.mCurrentHP);
		d.maxHP = (int)PlayerData.mMaxHP;
		d.playerHPWhenExitGameplay = (int)PlayerData.mCurrentHP;
		d.minDamageTaken = minDamageTaken == int.MaxValue ? 0 : minDamageTaken;
		d.maxDamageTaken = maxDamageTaken;
		d.totalDamageTaken = totalDamageTaken;
		d.playerDamageTakenCount = playerDamageTakenCount;
		d.gamePlayError = errorCode;
		d.minRecoverHP = minRecoverHP == float.MaxValue ? 0 : (int)minRecoverHP;
		d.maxRecoverHP = (int)maxRecoverHP;
		d.totalRecoverHP = (int)totalRecoverHP;
		d.totalRecoverCount = totalRecoverTime;
		d.minDamageToEnemy = minDamageToEnemy == int.MaxValue ? 0 : minDamageToEnemy;
		d.maxDamageToEnemy = maxDamageToEnemy;
		d.totalDamageToEnemy = totalDamageToEnemy;
		d.totalEnemyInitHP = (int)totalEnemyInitHP;
		d.minNormalDamageDealByPlayer = minNormalDamageDealByPlayer == int.MaxValue ? 0 : minNormalDamageDealByPlayer;
		d.maxNormalDamageDealByPlayerInt = maxNormalDamageDealByPlayerInt;
		d.maxComboMultiplier = maxComboMultiplier;
		// Positions are row-major. With horiLineCount 6, position 13 gives x 1 and y 2.
		d.startMoveGemPosX = Puzzle.startGemPos % Puzzle.horiLineCount;
		d.startMoveGemPosY = Puzzle.startGemPos / Puzzle.horiLineCount;
		d.endMoveGemPosX = Puzzle.lastPos % Puzzle.horiLineCount;
		d.endMoveGemPosY = Puzzle.lastPos / Puzzle.horiLineCount;
		d.numOfStraightLineMoveGem = numOfStringLineMoveGem;
		d.numOfEqualPointMoveGem = numOfEqualPointMoveGem;
		d.maxAttackPerRoundDuringBossWave = maxAttackPerRoundDuringBossWave;
		d.playerAttackTimes = (int[])playerAttackTime.Clone();
		d.totalNormalDamageDealByPlayer = (int[])totalNormalDamageDealByPlayer.Clone();
		d.totalSkillDamageDealByPlayer = (int[])totalSkillDamageDealByPlayer.Clone();
		d.maxNormalDamageDealByPlayer = (int[])maxNormalDamageDealByPlayer.Clone();
		d.fullAttackCount = (int[])fullAttackCount.Clone();
		d.InstantSkillDamage = (int[])InstantSkillDamage.Clone();
		d.activeAttackNumMax = (int[])activeAttackNumMax.Clone();
		// Slots past the team size stay 0.
		d.cardCD = new int[6];
		for (int i = 0; i < team.Count; i++)
		{
			d.cardCD[i] = team[i].mData.currentActiveSkillRound;
		}
		d.enemyAttackCountPerWave = (int[])enemyAttackRoundPerWave.Clone();
		d.enemyDamageTakenPerWave = Array.ConvertAll(enemyDamageTakenPerWave, v => (int)v);
		d.maxDamageTakenPerWave = (int[])maxDamageTakenPerWave.Clone();
		d.maxComboPerWave = (int[])maxComboPerWave.Clone();
		d.minPlayerHPPerWave = Array.ConvertAll(minPlayerHPPerWave, v => (int)v);
		d.maxPlayerAttackPerWave = (int[])maxPlayerAttackPerWave.Clone();
		d.currentGamePlayTeamData = string.Join(",", team.Select(m => m.mData.mData.monsterId + "|" + (int)m.mData.mAttack + "|" + (int)m.mData.mRecover + "|" + (int)m.mData.mHP).ToArray());
	}
}
