/*
 * Holds the shared materials and the texture-atlas UV tables, published through static fields so
 * other code can read them without a reference to this component. Awake stores the component in
 * instance and copies the inspector-assigned materials into their static twins. It then builds the
 * UV tables from pixel centers and sizes through GetUV, from grid splits through GetUVArray, and
 * through MathLib conversions. The statics keep their default values until Awake runs, so any code
 * that reads them must run after this component has woken. Several of the int constants also serve
 * as slot indices when Awake fills additionalUV.
 */
using UnityEngine;

//-****************************************************************
//
// 정적 리소스 Manager
//
//-****************************************************************

public class MaterialLib : MonoBehaviour {
	/// <summary>
	/// These five values are written as slot indices into additionalUV in Awake, so each must stay
	/// below that array's length of 61.
	/// </summary>
	public const int skill70WaterIcon = 14;
	public const int skill70FireIcon = 16;
	public const int skill70GrassIcon = 15;
	public const int skill70LightIcon = 12;
	public const int skill70DarkIcon = 17;
	
	/// <summary>
	/// ICON_HEAL, ICON_SUCKBLOOD, ICON_PETRIFY, ICON_FREEZE and several constants below are used as
	/// additionalUV slot indices in Awake, so renumbering one changes which pixel region that slot
	/// receives.
	/// </summary>
	public const int ICON_HEAL = 0;
	public const int ICON_UPARROW = 2;
	public const int ICON_DOWNARROW = 3;
	public const int ICON_POISON = 4;
	public const int ICON_KILLER = 5;
	public const int ICON_DEFENCEDOWN = 6;
	public const int ICON_CLOCK = 7;
	public const int ICON_DEFENCEUP = 8;
	public const int ICON_SUCKBLOOD = 9;
	public const int ICON_PETRIFY = 10;
	public const int ICON_FREEZE = 11;
	
	public const int ICON_TURNENEMY = 18;
	public const int ICON_RIPPLE = 19;
	public const int ICON_BUBBLEBURST = 20;
	public const int ICON_BURNING = 21;
	public const int ICON_RECOVERWHENATTACK = 22;
	public const int ICON_BOSSRETRIBUTE = 23;
	public const int ICON_BOSSDOUBLEATTACK = 24;
	public const int ICON_NONE = 25;
	public const int ICON_BOSSCHANGEELEMENT = 26;
	public const int ICON_ONOFF_NORECOVER = 27;

	public const int ICON_ONOFF_BERSERK = 28;
	public const int ICON_ONOFF_COMBOATTACK = 29;
	public const int ICON_BOSS_REDUECE_DEVIL_ATT = 30;
	public const int ICON_BOSS_REDUECE_GOD_ATT = 31;
	public const int ICON_BOSS_REDUECE_DRAGON_ATT = 32;
	public const int ICON_BOSS_REDUECE_ORC_ATT = 33;
	public const int ICON_BOSS_REDUECE_ELF_ATT = 34;
	public const int ICON_BOSS_REDUECE_HUMAN_ATT = 35;
	public const int ICON_BOSS_ADD_ATT_TO_DEVIL = 36;
	public const int ICON_BOSS_ADD_ATT_TO_GOD = 37;
	public const int ICON_BOSS_ADD_ATT_TO_DRAGON = 38;
	public const int ICON_BOSS_ADD_ATT_TO_ORC = 39;
	public const int ICON_BOSS_ADD_ATT_TO_ELF = 40;
	public const int ICON_BOSS_ADD_ATT_TO_HUMAN = 41;
	public const int ICON_BOSS_BLOCK_ACTIVE = 42;
	public const int ICON_BOSS_BLOCK_ENEMY_STATUS = 43;
	
	public const int ICON_BOSS_DAMAGE_HP_PERCENT = 44;
	public const int ICON_BOSS_REDUCE_MOVEGEMTIME = 45;
	public const int ICON_AS_BESERK = 46;
	public const int ICON_ELEMENT_ALSO_ACT_AS_OTHER_ELEMTNT_WATER = 47;
	public const int ICON_ELEMENT_ALSO_ACT_AS_OTHER_ELEMTNT_FIRE = 48;
	public const int ICON_ELEMENT_ALSO_ACT_AS_OTHER_ELEMTNT_GRASS = 49;
	public const int ICON_ELEMENT_ALSO_ACT_AS_OTHER_ELEMTNT_DARK = 50;
	public const int ICON_ELEMENT_ALSO_ACT_AS_OTHER_ELEMTNT_LIGHT = 51;
	
	public const int ICON_AS_CHANGE_ENEMY_ELEMENT_WATER= 52;
	public const int ICON_AS_CHANGE_ENEMY_ELEMENT_FIRE = 53;
	public const int ICON_AS_CHANGE_ENEMY_ELEMENT_GRASS = 54;
	public const int ICON_AS_CHANGE_ENEMY_ELEMENT_DARK = 55;
	public const int ICON_AS_CHANGE_ENEMY_ELEMENT_LIGHT = 56;
	
	public const int ICON_BOSS_FIXED1COMBO = 57;
	public const int ICON_BOSS_FIXED2COMBO = 58;
	public const int ICON_BOSS_FIXED3COMBO = 59;
	public const int ICON_BOSS_FIXED4COMBO = 60;
	public const int ICON_BOSS_FIXED5COMBO = 61;
	public const int ICON_BOSS_FIXED6COMBO = 62;
	
	public const int ICON_BOSS_BLOCKALLDAMAGE = 63;
	public const int ICON_BOSS_DAMAGE_HP_PERCENT_50 = 64;
	public const int ICON_BOSS_NOTEATPASSIVE = 65;
	public const int ICON_BOSS_DAMAGE_HP_PERCENT_40 = 66;
	
	public const int ICON_BOSS_FIXEDSHAPE = 67;
	public const int ICON_AS_ADDATTACK = 68;
	public const int ICON_BOSS_CANDAMAGE_IFBELOWHP = 69;
	
	public const int ICON_AS_SLEEP = 70;
	public const int ICON_AS_ATTACKALL = 71;
	public const int ICON_AS_NOHEART = 72;
	public const int ICON_BOSS_RESETACTIVESKILL = 73;
	
	public const int ICON_BOSS_WATERSHIELD = 74;
	public const int ICON_BOSS_FIRESHIELD = 75;
	public const int ICON_BOSS_GRASSSHIELD = 76;
	public const int ICON_BOSS_LIGHTSHIELD = 77;
	public const int ICON_BOSS_DARKSHIELD = 78;
	
	/// <summary>
	/// Set by Awake to the component that ran it, and null before that.
	/// </summary>
	public static MaterialLib instance;
	/// <summary>
	/// These are assigned in the inspector, and Awake copies each of the seven underscore-suffixed
	/// materials into the static field of the same name without the underscore.
	/// </summary>
	public Material puzzleMat_;
	public Material puzzleAlpha35Mat_;
	public Material puzzleAlpha20Mat_;
	public Material iconMat_;
	public Material gamePlayMat_;
	public Material gamePlayMatWithColor_;
	public Material shadowMatWithColor_;
	
	/// <summary>
	/// Awake does not copy these into static fields, so other code reaches them through instance.
	/// </summary>
	public Material freezeMat;
	public Material petrifyMat;
	public Material burningMat;
	public Material alternativeActiveSkillReadyMat;
	
	/// <summary>
	/// This is an instance field, unlike the other UV tables, and Awake overwrites any inspector
	/// value with the four corners from GetUV.
	/// </summary>
	public Vector2[] comboUV;
	
	public static Material puzzleMat;
	public static Material puzzleAlpha35Mat;
	public static Material puzzleAlpha20Mat;
	public static Material iconMat;
	public static Material gamePlayMat;
	public static Material gamePlayMatWithColor;
	public static Material shadowMatWithColor;
	
	/// <summary>
	/// Awake fills this from the 2×6 grid split, the 2×3 skill70 split and the 61-entry
	/// additionalUV table, combined through ArrayLib.Merge.
	/// </summary>
	public static V2Array[] iconUV;
	public static V2Array[] skill70IconUV;
	
	public static Vector2[] playerHPBarUV;
	public static Vector2[] playerHPBarInnerUV;
	
	public static Vector2[] handIconUV;
	public static Vector2[] handTimeBarUV;
	public static Vector2[] handTimeBarInnerUV;
	public static Vector2[] handClockIconUV;
	
	public static Vector2[] moneyIconUV;
	
	public static Vector2[] treasureIconUV;
	
	public static Vector2[] menuIconUV;
	
	// create shadow uv
	public static Vector2[] shadow4UV;
	public static Vector2[] shadow3UV;
	public static Vector2[] shadow2UV;
	public static Vector2[] shadow1UV;
	
	/// <summary>
	/// Eight slots are allocated when the class loads, but Awake fills only slots 1 to 7, so slot 0
	/// is never assigned here.
	/// </summary>
	public static Float4[] lv1GemUV = new Float4[8];
	public static Float4[] lv2GemUV = new Float4[8];
	
	/// <summary>
	/// Six regions measured against a 512-pixel texture, and the width and height arrays below also
	/// hold six entries each, read by the same index.
	/// </summary>
	public static V2Array[] shadowUV;
	public static float[] shadowWidth;
	public static float[] shadowHeight;
	public static float[] shadowWidthGamePlay;
	public static float[] shadowHeightGamePlay;
	
	/// <summary>
	/// Allocated with six slots, but this class never fills them.
	/// </summary>
	public static Material[] playerMonsterMat = new Material[6];
	
	public static Vector2[] tutorHandUV;
	
	public Material canUseActiveSkillIndicator_Mat;
	public Material playerIconAttack_Mat;
	public Material activeSkillJustReadyIndicator_Mat;

	void Awake() {
		// 인스턴스 생성
		instance = this;
		
		// Copying the inspector materials into statics lets the static helpers and other classes
		// use them without a MaterialLib reference.
		puzzleMat = puzzleMat_;
		puzzleAlpha35Mat = puzzleAlpha35Mat_;
		puzzleAlpha20Mat = puzzleAlpha20Mat_;
		iconMat = iconMat_;
		gamePlayMat = gamePlayMat_;
		gamePlayMatWithColor = gamePlayMatWithColor_;
		shadowMatWithColor = shadowMatWithColor_;
		
		// Slots 1 to 4 step x through 0, 0.25, 0.5 and 0.75. For example, i=3 gives lv1 (0.5,
		// 0.75, 0.25, 0.25) and lv2 (0.5, 0.25, 0.25, 0.25), in the same offset-x, offset-y,
		// width, height order that GetUV(int,int) uses.
		for(int i = 1; i < 5; ++i) {
			lv1GemUV[i] = new Float4((i-1)/4f, 0.75f, 0.25f, 0.25f);
			lv2GemUV[i] = new Float4((i-1)/4f, 0.25f, 0.25f, 0.25f);
		}
		
		// Slots 5 to 7 start again at x 0, one quarter lower. For example, i=7 gives lv1 (0.5,
		// 0.5, …) and lv2 (0.5, 0, …), so no slot in these rows gets x 0.75.
		for(int i = 5; i < 8; ++i) {
			lv1GemUV[i] = new Float4((i-5)/4f, 0.5f, 0.25f, 0.25f);
			lv2GemUV[i] = new Float4((i-5)/4f, 0f, 0.25f, 0.25f);
		}
		
		
		shadowUV = new V2Array[6];
		
		// Passing 512 as textureWidth measures these regions against a 512-wide texture. For
		// example, center (451, 440) with size 83×20 flips y to 72, which gives corners at x
		// 409.5/512 to 492.5/512 and y 62/512 to 82/512.
		shadowUV[0] = new V2Array(GetUV(451f, 440f, 83f, 20f, 512f));
		shadowUV[1] = new V2Array(GetUV(424f, 405.5f, 128f, 30f, 512f));
		shadowUV[2] = new V2Array(GetUV(358f, 363f, 164f, 40f, 512f));
		shadowUV[3] = new V2Array(GetUV(135.5f, 378f, 247, 48f, 512f));
		shadowUV[4] = new V2Array(GetUV(171f, 429f, 329f, 48f, 512f));
		shadowUV[5] = new V2Array(GetUV(254.5f, 482f, 494, 49f, 512f));
		
		// These per-index sizes pair with shadowUV's six entries, and they are written directly
		// rather than derived from the pixel sizes above.
		shadowWidth = new float[6];
		shadowWidth[0] = 0.1296875f;
		shadowWidth[1] = 0.2f;
		shadowWidth[2] = 0.25625f;
		shadowWidth[3] = 0.3859375f;
		shadowWidth[4] = 0.5140625f;
		shadowWidth[5] = 0.771875f;
		
		shadowHeight = new float[6];
		shadowHeight[0] = 0.020833334f;
		shadowHeight[1] = 0.020833334f;
		shadowHeight[2] = 0.041666668f;
		shadowHeight[3] = 0.05f;
		shadowHeight[4] = 0.05f;
		shadowHeight[5] = 0.051041666f;
		
		shadowWidthGamePlay = new float[6];
		shadowWidthGamePlay[0] = 0.114430144f;
		shadowWidthGamePlay[1] = 0.1764706f;
		shadowWidthGamePlay[2] = 0.22610295f;
		shadowWidthGamePlay[3] = 0.34053308f;
		shadowWidthGamePlay[4] = 0.45358455f;
		shadowWidthGamePlay[5] = 0.68106616f;
		
		shadowHeightGamePlay = new float[6];
		shadowHeightGamePlay[0] = 0.018382354f;
		shadowHeightGamePlay[1] = 0.018382354f;
		shadowHeightGamePlay[2] = 0.036764707f;
		shadowHeightGamePlay[3] = 0.04411765f;
		shadowHeightGamePlay[4] = 0.04411765f;
		shadowHeightGamePlay[5] = 0.045036763f;
		
		// Splits the atlas region centered at (844, 326), 128×384 pixels, into 2 columns by 6
		// rows, which gives 12 entries indexed row*2+column. The skill70 region gives 2×3 = 6
		// more.
		iconUV = GetUVArray(2, 6, MathLib.TransformUV(GetUV(844f, 326f, 128f, 384f)));
		skill70IconUV = GetUVArray(2, 3, MathLib.TransformUV(GetUV(701f, 409f, 128f, 192f)));
		// The merged result replaces iconUV, and this happens again below with additionalUV, so
		// the final layout depends on how ArrayLib.Merge joins its inputs.
		iconUV = ArrayLib.Merge(iconUV, skill70IconUV);
		
		// Each of the 61 slots, indices 0 to 60, is assigned below. Where a named constant is the
		// index, that constant decides which region lands in which slot.
		V2Array[] additionalUV = new V2Array[61];
		additionalUV[ICON_HEAL] = new V2Array(GetUV(942f, 223.5f, 60f, 63f));
		additionalUV[1] = new V2Array(GetUV(942.5f, 286f, 57f, 58f));
		additionalUV[2] = new V2Array(GetUV(945.26f, 354.99f, 62.11f, 58.04f));
		additionalUV[3] = new V2Array(GetUV(944.86f, 410.44f, 47.72f, 51.13f));
		additionalUV[4] = new V2Array(GetUV(940.92f, 472.75f, 47.84f, 44.5f));
		additionalUV[5] = new V2Array(GetUV(827.5f, 986f, 48f, 48f));
		additionalUV[6] = new V2Array(GetUV(885f, 988f, 48f, 48f));
		// This is a zero-sized region. With textureWidth 1024, y flips to 1024, so all four
		// corners collapse to (0, 1).
		additionalUV[7] = new V2Array(GetUV(0, 0, 0, 0));
		additionalUV[8] = new V2Array(GetUV(779.5f, 987f, 48f, 48f));
		additionalUV[ICON_SUCKBLOOD] = new V2Array(GetUV(415.5f, 443.5f, 88f, 88f));
		additionalUV[ICON_PETRIFY] = new V2Array(GetUV(415.5f, 350.5f, 88f, 88f));
		additionalUV[ICON_FREEZE] = new V2Array(GetUV(410.5f, 255.5f, 88f, 88f));
		additionalUV[skill70LightIcon] = new V2Array(GetUV(569.5f, 784.0f, 62f, 62f));
		additionalUV[13] = new V2Array(GetUV(697.5f, 786.5f, 62f, 62f));
		additionalUV[skill70WaterIcon] = new V2Array(GetUV(659.5f, 720.5f, 62f, 62f));
		additionalUV[skill70GrassIcon] = new V2Array(GetUV(595.5f, 719.5f, 62f, 62f));
		additionalUV[skill70FireIcon] = new V2Array(GetUV(633.5f, 785.5f, 62f, 62f));
		additionalUV[skill70DarkIcon] = new V2Array(GetUV(531.5f, 718.5f, 62f, 62f));
		additionalUV[ICON_TURNENEMY] = new V2Array(GetUV(782.5f, 721.5f, 60f, 60f));
		additionalUV[ICON_RIPPLE] = new V2Array(GetUV(824.5f, 785.5f, 60f, 60f));
		additionalUV[ICON_BUBBLEBURST] = new V2Array(GetUV(905.5f, 740.5f, 60f, 60f));
		additionalUV[ICON_BURNING] = new V2Array(GetUV(721.5f, 720.5f, 62f, 62f));
		additionalUV[22] = new V2Array(GetUV(843.5f, 721.5f, 60f, 60f));
		additionalUV[23] = new V2Array(GetUV(760.5f, 785.5f, 60f, 60f));
		// A height of -1 makes GetUV treat the region as square, here 59×59 pixels.
		additionalUV[24] = new V2Array(GetUV(727.5f, 921f, 59f, -1));
		additionalUV[25] = new V2Array(GetUV(667f, 990f, 59f, -1));
		additionalUV[26] = new V2Array(GetUV(530f, 952.5f, 57f, -1));
		additionalUV[ICON_ONOFF_NORECOVER] = new V2Array(GetUV(883.5f, 487.5f, 58f, 58));
		
		additionalUV[ICON_ONOFF_BERSERK] = new V2Array(GetUV(738f, 485f, 65f, 65f));
		additionalUV[ICON_ONOFF_COMBOATTACK] = new V2Array(GetUV(85.5f, 953f, 53f, 53f));
		additionalUV[30] = new V2Array(GetUV(28.5f, 953f, 53f, 53f));
		additionalUV[31] = new V2Array(GetUV(142.5f, 954f, 53f, 53f));
		additionalUV[32] = new V2Array(GetUV(202.5f, 954f, 53f, 53f));
		additionalUV[33] = new V2Array(GetUV(259.5f, 953f, 53f, 53f));
		additionalUV[34] = new V2Array(GetUV(83.5f, 842.5f, 52f, 52f));
		additionalUV[35] = new V2Array(GetUV(31.5f, 839.5f, 54f, 54f));
		additionalUV[36] = new V2Array(GetUV(134, 843, 55, 55));
		additionalUV[37] = new V2Array(GetUV(975f, 717.5f, 62f, 62f));
		additionalUV[38] = new V2Array(GetUV(188f, 843f, 48.5f, 48.5f));
		additionalUV[39] = new V2Array(GetUV(566f, 844f, 51f, -1f));
		additionalUV[40] = new V2Array(GetUV(791f, 858f, 51, -1));
		additionalUV[41] = new V2Array(GetUV(987f, 786f, 51f, -1f));
		additionalUV[42] = new V2Array(GetUV(736f, 854f, 51f, -1f));
		additionalUV[ICON_BOSS_BLOCK_ENEMY_STATUS] = new V2Array(GetUV(680f, 845f, 51f, -1f));
		additionalUV[ICON_BOSS_DAMAGE_HP_PERCENT] = new V2Array(GetUV(623f, 843f, 51f, -1f));
		additionalUV[ICON_BOSS_REDUCE_MOVEGEMTIME] = new V2Array(GetUV(917.5f, 815f, 61f, 61));
		additionalUV[46] = new V2Array(GetUV(852.5f, 857.5f, 57f, -1));
		additionalUV[47] = new V2Array(GetUV(244.5f, 841.5f, 56f, -1f));
		additionalUV[48] = new V2Array(GetUV(593.5f, 952.5f, 56f, -1f));
		additionalUV[49] = new V2Array(GetUV(319.5f, 953, 53f, -1f));
		additionalUV[50] = new V2Array(GetUV(389.5f, 953, 65f, -1f));
		additionalUV[51] = new V2Array(GetUV(461, 955, 66, -1f));
		additionalUV[52] = new V2Array(GetUV(496.5f, 253, 63f, -1f));
		additionalUV[53] = new V2Array(GetUV(508.5f, 329f, 66f, -1f));
		additionalUV[54] = new V2Array(GetUV(726.5f, 258.5f, 88f, -1f));
		additionalUV[55] = new V2Array(GetUV(511.5f, 479f, 59f, -1f));
		additionalUV[56] = new V2Array(GetUV(106.5f, 777f, 65, -1f));
		additionalUV[57] = new V2Array(GetUV(36.5f, 776f, 65f, -1f));
		additionalUV[58] = new V2Array(GetUV(172.5f, 777f, 65f, -1f));
		additionalUV[59] = new V2Array(GetUV(305.5f, 776f, 65f, -1f));
		additionalUV[60] = new V2Array(GetUV(238.5f, 776f, 65f, -1f));
		iconUV = ArrayLib.Merge(iconUV, additionalUV);
		
		comboUV = GetUV(246f, 752.5f, 490, 109);
		playerHPBarUV = GetUV(312.5f, 27.5f, 605, 45);
		// The raw corners are replaced by the output of MathLib.ToTKUV, as are the hand time bar
		// and its inner bar below. The combo, icon, money, treasure, shadow, menu and tutor-hand
		// arrays keep GetUV's corner order.
		playerHPBarUV = MathLib.ToTKUV(playerHPBarUV);
		
		playerHPBarInnerUV = GetUV(295f, 1006f, 570f, 20f);
		playerHPBarInnerUV = MathLib.ToTKUV(playerHPBarInnerUV);
		
		handIconUV = GetUV(967.5f, 119f, 79, 117);
		handClockIconUV = GetUV(848f, 27f, 32f, 40f);
		
		handTimeBarUV = GetUV(691.5f, 30f, 97f, 16f);
		handTimeBarUV = MathLib.ToTKUV(handTimeBarUV);
		
		handTimeBarInnerUV = GetUV(693.5f, 9.5f, 89, 9f);
		handTimeBarInnerUV = MathLib.ToTKUV(handTimeBarInnerUV);
		
		moneyIconUV = GetUV(886.5f, 87.5f, 57, 55);
		treasureIconUV = GetUV(966, 969, 80, 82);
		
		// These four use the default 1024 texture width, unlike the 512-based shadowUV table
		// above.
		shadow4UV = GetUV(242.5f, 107f, 481, 68);
		shadow3UV = GetUV(175f, 172.5f, 328, 53);
		shadow2UV = GetUV(119, 219.5f, 218, 33);
		shadow1UV = GetUV(101f, 257, 176, 32);
		
		menuIconUV = GetUV(952.5f, 891, 123, 58);
		tutorHandUV = GetUV(786, 48.5f, 57f, 84f);
	}

	/// <summary>
	/// Only the x scale is set, to (texHeight/texWidth)/(bounds.y/bounds.x). For example, a 256×512
	/// texture on 2×1 bounds gives 2/0.5 = 4, so the scale is (4, 1). Because sharedMaterial is
	/// changed, every renderer that uses that material sees the new scale. A zero bounds width
	/// makes the x scale 0, and a zero bounds height makes it infinite.
	/// </summary>
	public static void SetMaterialScale(Renderer r, float texWidth, float texHeight) {
		r.sharedMaterial.mainTextureScale = // texture width / height 에 몬스터 박스 size width / height 를 곱해준다
			new Vector2(texHeight/texWidth/(r.bounds.size.y/r.bounds.size.x) , 1);
	}

	/// <summary>
	/// Uses the same x-scale formula as the overload above, but applies it to the named texture
	/// property instead of the main texture.
	/// </summary>
	public static void SetMaterialScale(Renderer r, string texName, float texWidth, float texHeight) {
		r.sharedMaterial.SetTextureScale(texName, // texture width / height 에 몬스터 박스 size width / height 를 곱해준다
			new Vector2(texHeight/texWidth/(r.bounds.size.y/r.bounds.size.x) , 1));
	}

	/// <summary>
	/// Returns width*height cells in row-major order, indexed row*width+column, each holding
	/// (column/width, row/height, 1/width, 1/height). For example, with width 4 and height 2, index
	/// 5 is column 1, row 1, which gives (0.25, 0.5, 0.25, 0.5).
	/// </summary>
	public static Float4[] GetUV(int width, int height) {
		Float4[] uv = new Float4[height*width];
		
		for(int i = 0; i < width; ++i) {
			for(int ii = 0; ii < height; ++ii) {
				uv[ii*width+i] = new Float4((float)i/width, (float)ii/height, 1f/width, 1f/height);
			}
		}
		
		return uv;
	}
	
	/// <summary>
	/// Takes pixel coordinates measured from the top edge and returns four normalized corners in
	/// this order: bottom-left, top-left, top-right, bottom-right. The same textureWidth divides
	/// both axes and is used to flip y, so the texture is treated as square. A negative height
	/// means the height equals the width.
	/// </summary>
	public static Vector2[] GetUV(float centerX, float centerY, float width, float height = -1, float textureWidth = 1024f)
	{
		if(height < 0){
			height = width;
		}
		
		centerY = textureWidth - centerY;
		Vector2[] temp = new Vector2[]{new Vector2((centerX-width/2f)/textureWidth, (centerY-height/2f)/textureWidth),  // - y
									new Vector2((centerX-width/2f)/textureWidth, (centerY+height/2f)/textureWidth),
									new Vector2((centerX+width/2f)/textureWidth, (centerY+height/2f)/textureWidth),
									new Vector2((centerX+width/2f)/textureWidth, (centerY-height/2f)/textureWidth)
									};
		
		return temp;
	}
	
	/// <summary>
	/// Splits withinUV into numWidth×numHeight cells indexed row*numWidth+column. Each cell's
	/// fractional rectangle goes through MathLib.FindUV and then MathLib.FindUVInsideUV with
	/// withinUV to produce its corners. If either count is zero, the array is empty and the loops
	/// never run.
	/// </summary>
	public static V2Array[] GetUVArray(int numWidth, int numHeight, Float4 withinUV) {
		V2Array[] uvArray = new V2Array[numHeight*numWidth];
		
		for(int i = 0; i < numWidth; ++i) {
			for(int ii = 0; ii < numHeight; ++ii) {
				uvArray[ii*numWidth+i] = new V2Array(
					MathLib.FindUVInsideUV(
						MathLib.FindUV(
							new Float4((float)i/numWidth, (float)ii/numHeight, 1f/numWidth, 1f/numHeight)
						),
						withinUV
					)
				);
			}
		}
		
		return uvArray;
	}
	
	public static void GetUVWithinUV(Float4 inner, Float4 middle) {
	}
}
