public class Element {
	
	public enum ID{
		NONE = 0,
		WATER = 1,
		FIRE = 2,
		GRASS = 3,
		LIGHT = 4,
		DARK = 5,
		HEART = 6,
	}

	// which runestones a stage drops (Stage.stoneType); Puzzle.GetCanOnlyDropElement gives each its set
	public enum Type{
		ALL = 0,
		NO_HEART = 1,
		NO_HEART_WATER = 2,
		NO_HEART_FIRE = 3,
		NO_HEART_WOOD = 4,
		NO_FIRE = 5,
		NO_WOOD = 6,
		NO_FIRE_WOOD = 7,
		NO_WATER = 8,
		NO_WATER_WOOD = 9,
		NO_WATER_FIRE = 10,
	}


	public const int numOfElement = 7;
	public const int NONE = 0;
	public const int WATER = 1;
	public const int FIRE = 2;
	public const int GRASS = 3;
	public const int LIGHT = 4;
	public const int DARK = 5;
	public const int HEART = 6;
	
	public static UnityEngine.Color[] ELEMENTCOLOR = new[]{
		new UnityEngine.Color(1f, 1f, 1f, 1f),	//NONE, do not use
		new UnityEngine.Color(0.2509804f, 1f, 1f),
		new UnityEngine.Color(1f, 0.2509804f, 0.2509804f, 1f),
		new UnityEngine.Color(0.2509804f, 1f, 0.24313726f, 1f),
		new UnityEngine.Color(1f, 1f, 0.2509804f, 1f),
		new UnityEngine.Color(1f, 0.2509804f, 1f, 1f),
		new UnityEngine.Color(1f, 0.5764706f, 0.7490196f)
	};
	public static string[] ELEMENTNAME = new[]{"NONE", "LABEL_86", "LABEL_85", "LABEL_87", "LABEL_88", "LABEL_89", "HEART"};
	
	
	///<summary>
	/// attack you back. you have better to change to it when it can attack you 
	/// or, wait until the skill (even item) go out.
	/// </summary>
	public static bool IsOpposite(int comeElement, int welcomeElement){
		//I add this in Post-v2.8.1, isOpposit is different from IsWorseThan, for IsOppsite will include the same element
		bool isOpposite = false;
		switch(comeElement){
		case WATER:
			if(welcomeElement == FIRE){
				isOpposite = true;
			}
			break;
		case FIRE:
			if(welcomeElement == GRASS){
				isOpposite = true;
			}
			break;
		case GRASS:
			if(welcomeElement == WATER){
				isOpposite = true;
			}
			break;
		case LIGHT:
			if(welcomeElement == DARK){
				isOpposite = true;
			}
			break;
		case DARK:
			if(welcomeElement == LIGHT){
				isOpposite = true;
			}
			break;
		default:
			break;
		}
		
		return isOpposite;
	}
	
	public static bool IsBetterThan(int attackingElement, int defendingElement){
		if(attackingElement == FIRE && defendingElement == GRASS){
			return true;
		}
		else if(attackingElement == GRASS && defendingElement == WATER){
			return true;
		}
		else if(attackingElement == WATER && defendingElement == FIRE){
			return true;
		}
		else if(attackingElement == LIGHT && defendingElement == DARK){
			return true;
		}
		else if(attackingElement == DARK && defendingElement == LIGHT){
			return true;
		}
		return false;
	}
	
	public static bool IsWorseThan(int attackingElement, int defendingElement){
		if(attackingElement == FIRE && defendingElement == WATER){
			return true;
		}
		else if(attackingElement == GRASS && defendingElement == FIRE){
			return true;
		}
		else if(attackingElement == WATER && defendingElement == GRASS){
			return true;
		}
		else if(attackingElement == LIGHT && defendingElement == DARK){
			return true;
		}
		else if(attackingElement == DARK && defendingElement == LIGHT){
			return true;
		}
		
		return false;
	}
	
	public static int GetWorseElement(int element){
		switch(element){
		case 1:
			return 2;
		case 2:
			return 3;
		case 3:
			return 1;
		case 4:
			return 5;
		case 5:
			return 4;
		case 6://pink don't represent positive
			return 6;
		default://if you don't have element, don't give you element spec
			return 0;
		}
	}
	
	public static int GetBetterElement(int element){
		switch(element){
		case 1:
			return 3;
		case 2:
			return 1;
		case 3:
			return 2;
		case 4:
			return 5;
		case 5:
			return 4;
		case 6://pink don't represent positive
			return 6;
		default://if you don't have element, don't give you element spec
			return 0;
		}
	}
	
	public static int elementAlsoActAsHeart = -1;// when you has a monster that give heart stone, it's -1
	public static int elementAlsoActAsHeart2 = -1;// when you has a monster that give heart stone, it's -1
	
	///<summary>
	/// the attacking to hurt others will increase 50% damage, and being attacked will get 50% more damage
	/// when beatbeat and being beatbeated, the one who beats others has a beat edv. 
	/// </summary>
	public static float CountElementEffectDamage(float damage, int attackingElement, int defendingElement){
		float amount = damage;
		if(attackingElement == FIRE && defendingElement == GRASS){
			return amount * 1.5f;
		}
		else if(attackingElement == GRASS && defendingElement == WATER){
			return amount * 1.5f;
		}
		else if(attackingElement == WATER && defendingElement == FIRE){
			return amount * 1.5f;
		}
		else if(attackingElement == LIGHT && defendingElement == DARK){
			return amount * 1.5f;
		}
		else if(attackingElement == DARK && defendingElement == LIGHT){
			return amount * 1.5f;
		}
		else if(attackingElement == FIRE && defendingElement == WATER){
			return amount / 2f;
		}
		else if(attackingElement == GRASS && defendingElement == FIRE){
			return amount / 2f;
		}
		else if(attackingElement == WATER && defendingElement == GRASS){
			return amount / 2f;
		}
		else if(attackingElement == LIGHT && defendingElement == DARK){
			return amount / 2f;
		}
		else if(attackingElement == DARK && defendingElement == LIGHT){
			return amount / 2f;
		}
		return amount;
	}
	
}
