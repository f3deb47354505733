/*
 * Creates enemy MonsterData from a set of per-stat helpers keyed by id, all of which return
 * constants that ignore the id. It also offers texture lookups in which every branch leaves the
 * result null.
 */
using UnityEngine;

public class MonsterFactory
{
	
	public static MonsterData BornEnemy(int id)//this id is tid
	{
		int element = AimElement(id);
		int hp = AimHP(id);
		int atk = AimAttack(id);
		int defence = AimDefence(id);
		int maxLevel = AimMaxLevel(id);
		int size = AimSize(id);
		// Every id therefore yields element 0, HP 10600, attack 123, defence 1, max level 1 and
		// size 1, with the id passed through first.
		MonsterData monster = new MonsterData(id, element, hp, atk, defence, maxLevel, size, 1, 1);
		return monster;
	}
	
	static int AimElement(int id){
		return 0;
		
	}
	
	static int AimHP(int id){
		return 10600;
		
	}//fake
	
	static int AimAttack(int id){//fake
		return 123;
	}
	
	static int AimDefence(int id){
		return 1;
	}
	
	static int AimMaxLevel(int id){//fake
		return 1;
		
	}
	
	static int AimSize(int id){
		return 1;
	}
	
	
	
	
	
	
	public Texture2D GetMonsterFace(int index){
		
		Texture2D face = null;
		switch(index){
		case 1:
			break;
		case 2:
			break;
		case 3:
			break;
		case 4:
			break;
		default:
			break;
		}
		
		return face;
	}
	
	public Texture2D GetMonsterFullPic(int index){
		switch(index){
		case 0:
			break;
		case 1:
			break;
		case 2:
			break;
		case 3:
			break;
		case 4:
			break;
		default:
			break;
		}
		
		return null;
	}
}
