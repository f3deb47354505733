/*
 * Snapshots player, puzzle and battle statics into flat float and int arrays, then copies each
 * filled array into every row of a matching 2D array. updateDummyValue runs the three fill methods
 * in turn. Each method reads Labyrinth, Puzzle, PlayerData and RestoreGameplay at call time, so
 * the arrays hold the state as of the last call. All rows of a 2D array are identical copies of
 * its 1D source.
 */
using UnityEngine;


public class DummyValue : MonoBehaviour 
{
	/// <summary>
	/// Row count used by every copy loop for the first dimension, so it must not exceed the 130
	/// rows the 2D arrays were allocated with.
	/// </summary>
	public static int dummyArraySet = 130;

	/// <summary>
	/// Only indices 0 to 11 are filled, by insertDummyValue.
	/// </summary>
	public static float[] fDummyData = new float[20];
	public static float[,] fDummyData_sec = new float[130, 20];

	public static int[] iDummyData = new int[40];
	public static int[,] iDummyData_Sec = new int[130, 40];
	
	public static float[] fDummyData_Other = new float[80];
	public static float[,] fDummyData_Other_Sec = new float[130, 80];
	
	public static void updateDummyValue()
	{
		insertDummyValue();
		insertIntDummyValue();
		insertFloatDummyValue();
	}

	public static void insertFloatDummyValue()
	{
		
		// Three floats per enemy from index 0: enemy i uses 3i to 3i+2, so nine enemies fill 0 to
		// 26, below the player block that starts at 29.
		for(int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i ++){
				fDummyData_Other[3*i + 0] = Labyrinth.BattleZoneEnemy[i].mData.mMaxHP;
				fDummyData_Other[3*i + 1] = Labyrinth.BattleZoneEnemy[i].mData.mCurrentHP;
				fDummyData_Other[3*i + 2] = Labyrinth.BattleZoneEnemy[i].mData.mAttack;
		}
		
		// Eight floats per player monster from 29: monster i uses 29+8i to 36+8i, so the sixth
		// monster ends at 76, and a seventh would reach index 84 and throw
		// IndexOutOfRangeException.
		for(int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i ++){
				fDummyData_Other[29 + 8*i + 0] = Labyrinth.LevelPlayerMonster[i].mData.mOriAttack;
				fDummyData_Other[29 + 8*i + 1] = Labyrinth.LevelPlayerMonster[i].mData.mOriRecover;
				fDummyData_Other[29 + 8*i + 2] = Labyrinth.LevelPlayerMonster[i].mData.mOriHP;
				fDummyData_Other[29 + 8*i + 3] = Labyrinth.LevelPlayerMonster[i].mData.mHP;
				fDummyData_Other[29 + 8*i + 4] = Labyrinth.LevelPlayerMonster[i].mData.mAttack;
				fDummyData_Other[29 + 8*i + 5] = Labyrinth.LevelPlayerMonster[i].mData.mRecover;
				fDummyData_Other[29 + 8*i + 6] = Labyrinth.LevelPlayerMonster[i].mData.mRecoverMultiplier;
				fDummyData_Other[29 + 8*i + 7] = Labyrinth.LevelPlayerMonster[i].mData.mHPMultiplier;
		}
		
		// The whole 80-slot array is copied, including slots not written this call, which keep
		// their earlier values.
		for(int j = 0; j < dummyArraySet; j ++){
				for(int i = 0; i < 80; i ++){
					fDummyData_Other_Sec[j, i] = fDummyData_Other[i];
				}
		}
	}
	
	public static void insertIntDummyValue()
	{
		// Slots 0 to 3 hold single values; enemies take two slots each from 4, and player monsters
		// take three each from 20.
		iDummyData[0] = Puzzle.comboTextCounter;
		iDummyData[1] = Labyrinth.currentBattleZoneIndex;
		iDummyData[2] = Puzzle.eatGemSeparateValue;
		iDummyData[3] = RestoreGameplay.currentWaveIndex1;
		// Enemy i uses 4+2i and 5+2i, so eight enemies fill 4 to 19 exactly.
		for(int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i ++){
				iDummyData[4 + 2*i + 0] = Labyrinth.BattleZoneEnemy[i].mData.mReadyRound;
				iDummyData[4 + 2*i + 1] = Labyrinth.BattleZoneEnemy[i].mData.mTotalReadyRound;
		}
		
		// Monster i uses 20+3i to 22+3i; six monsters reach 37, leaving 38 and 39 unwritten.
		for(int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i ++){
				iDummyData[20 + 3*i + 0] = Labyrinth.LevelPlayerMonster[i].mData.mElement;
				iDummyData[20 + 3*i + 1] = Labyrinth.LevelPlayerMonster[i].mData.totalActiveSkillRound;
				iDummyData[20 + 3*i + 2] = Labyrinth.LevelPlayerMonster[i].mData.currentActiveSkillRound;
		}
		
		
		for(int j = 0; j < dummyArraySet; j ++){
				for(int i = 0; i < 40; i ++){
					iDummyData_Sec[j, i] = iDummyData[i];
				}
		}
	}
	
	public static void insertDummyValue()
	{
		fDummyData[0] = PlayerData.mOriMaxHP;
		fDummyData[1] = PlayerData.mCurrentHP;
		fDummyData[2] = PlayerData.mOriHeal;
		fDummyData[3] = PlayerData.mHeal;
		fDummyData[4] = Puzzle.timeBarCountDownTime;
		fDummyData[5] = Labyrinth.lv2GemComboFactor;
		fDummyData[6] = RestoreGameplay.maxAttackPerRoundDuringBossWave;
		fDummyData[7] = RestoreGameplay.maxAttackCurrentRoundDuringBossWave;
		fDummyData[8] = PlayerData.mFinalHeal;
		fDummyData[9] = Puzzle.comboDamageMultiplier;
		fDummyData[10] = Puzzle.oriTimeBarCountDownTime;
		fDummyData[11] = Labyrinth.alsoActAsHeartIncreasePercent;
		
		// Only the twelve slots set above are copied, so columns 12 to 19 of each row keep
		// whatever they held before.
		for(int j = 0; j < dummyArraySet; j ++){
				for(int i = 0; i < 12; i ++){
						fDummyData_sec[j, i] = fDummyData[i];
				}
		}
	}
}
