/*
 * Enemy trait save/load contract; initEnemyTrait maps index 0 to no trait (null) and index 1 to a
 * new EvolvedTrait.
 */
using UnityEngine;

public abstract class EnemyTrait {
	public abstract void Save(int[] saveArray, ref int saveArrayCounter);
	public abstract void Load(int[] saveArray, EnemyInstance enemyInstance);
	
	public static EnemyTraitDelegate[] initEnemyTrait=new EnemyTraitDelegate[]{
		delegate(){
			return null;
		},
		
		delegate(){
			return new EvolvedTrait();
		}
	};
}
