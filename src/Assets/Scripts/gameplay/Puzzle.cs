/*
 * Runs a six-column gem-swapping board. A touch on the board picks up a gem, and dragging swaps it
 * with every cell the finger crosses; releasing the touch, or the countdown running out, ends the
 * drag. detect scans for runs of three or more of one element, merges touching or crossing runs
 * into groups and works out where every gem will fall. passNextEatGem then eats one group per call
 * and, once none remain, refills the cleared cells and starts the fall animation. Nearly all state
 * is static and shared: puzzleGems is indexed by row * 6 + column, gemAte/numGemAte hold the
 * groups, and flags such as activated, haveMoved and haveEatenGem choose the next phase. The board
 * is built with eight rows but plays with the top three hidden until DisplayExtraGem restores
 * them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Puzzle : JO
{
	/// <summary>
	/// Fraction of the screen height, measured from the top, where the board starts. MyStart uses
	/// it for the touch area, the GUI group origin and puzzleUpperPartWorldHeight.
	/// </summary>
	public const float puzzlePartStartY = 0.44444f;
	public const float enemyArearEndY = 0.295f;
	/// <summary>
	/// Capacity of mayBeRemoved. The longest run detect can collect is one full column, which is
	/// eight gems when all eight rows are in play.
	/// </summary>
	private const int maxLineCount = 8;
	/// <summary>
	/// Number of columns. Many index calculations hard-code 6 (pos % 6, pos / 6, offsets of 6 and
	/// 12), so those must change together with this constant.
	/// </summary>
	public const int horiLineCount = 6;
	/// <summary>
	/// World width of one cell (screen width / 6). Cells are square, so _GetTouchedGem also uses it
	/// as the row height.
	/// </summary>
	public static float puzzleWorldWidth;
	public static float puzzleUpperPartWorldHeight;
	/// <summary>
	/// Cell under the first touch, clamped to column 0..5 and row 0..vertLineCount-1. Update
	/// compares the old and new values to notice when the finger enters another cell.
	/// </summary>
	public static int touchedGemX;
	public static int touchedGemY;
	public static bool isTutorial = false;
	public static Puzzle instance;
	public static int startGemPos;
	public static int endGemPos;
	public Texture comboBorderTex;
	public Texture boardTexture;
	public Texture menuIconTexture;
	public Texture[] gemTexture;
	public Texture[] gemTextureLv2;
	public static Transform boardT;
	public static GUIGroup puzzleGUIGroup;
	/// <summary>
	/// Board gems indexed by grid position row * 6 + column, with row 0 at the top. Each gem's pos
	/// must equal its index here; detect and MoveGemDown restore that after a fall by rebuilding
	/// the array through tmpPuzzleGems. ChangePuzzleSize and HideExtraGem replace this allocation.
	/// </summary>
	public static PuzzleGem[] puzzleGems = new PuzzleGem[30];
	public static PuzzleGem[] tmpPuzzleGems = new PuzzleGem[30];
	public static int[] toLv2Element = new int[30];
	public static PuzzleGem currentGem;
	public static PuzzleGem nextGem;
	/// <summary>
	/// Running index while the board is filled. The look-back checks read puzzleGems[counter-1],
	/// [counter-2], [counter-6] and [counter-12], so gems must be filled in index order.
	/// </summary>
	public static int puzzleGemsCounter = 0;
	/// <summary>
	/// Grid position where the held gem currently sits. Each swap moves the crossed gem into
	/// lastPos, then sets lastPos to the crossed cell.
	/// </summary>
	public static int lastPos;
	public static int tmpPos;
	/// <summary>
	/// True from buttonDownFunction until endPlayerRound. It stops a second touch-down from
	/// starting another drag, and it lets Update end the round when the touch is released.
	/// </summary>
	public static bool activated = false;
	public static PuzzleGem tmpGem;
	
	/// <summary>
	/// Set by detect when any run is found. Its no-match branch reads it to tell a finished cascade
	/// from a plain move; endWholeRound clears it.
	/// </summary>
	public static bool haveEatenGem = false;
	/// <summary>
	/// Per-group bookkeeping for up to 40 groups. movedDuringCheckNextTo marks groups absorbed by
	/// the adjacency merge. numGemAte is each group's length. numGemAteMovedToGroup is the group
	/// that absorbed it, or -1; detect resets it for all 40 slots.
	/// </summary>
	public static bool[] movedDuringCheckNextTo = new bool[40];
	public static int[] numGemAte = new int[40];
	public static int[] numGemAteMovedToGroup = new int[40];
	public static bool[] have5InARow = new bool[40];
	/// <summary>
	/// Group members. Group g uses slots g * eatGemSeparateValue onward, so with a stride of 500
	/// the 15001 slots hold 30 groups.
	/// </summary>
	public static PuzzleGem[] gemAte = new PuzzleGem[15001];
	public static int eatGemSeparateValue = 500;
	public static MovePuzzleGem movePuzzleGem;
	public static int gemAteCounter;
	/// <summary>
	/// Number of groups found by detect. passNextEatGem counts it down as it eats them;
	/// numGemAteCounterEnd keeps the original total.
	/// </summary>
	public static int numGemAteCounter;
	public static int numGemAteCounterEnd;
	
	private static OBDEZA.MIntParam _comboTextCounterM = new OBDEZA.MIntParam();
	public static OBDEZA.MIntParam _comboTextDisplayNumM = new OBDEZA.MIntParam();
	public static int[] dummyComboTextName = new int[115];
	
	public static int comboTextCounter {
		get { return _comboTextCounterM.Value; }
		set { _comboTextCounterM.Value = value; }
	}
	/// <summary>
	/// Combo count of the current move. passNextEatGem raises it once per eaten group, and it
	/// drives particle lifetime, combo sound and combo text. endWholeRound zeroes it.
	/// </summary>
	public static int comboTextDisplayNum {
		get { return _comboTextDisplayNumM.Value; }
		set { _comboTextDisplayNumM.Value = value; }
	}
	
	public static FakePuzzleGem gemAnimationFake1;
	/// <summary>
	/// Seven animated copies of a gem, used round-robin through fakeGemCounter, one per swap, so up
	/// to seven swap animations can overlap before a copy is reused.
	/// </summary>
	public static FakePuzzleGem[] gemAnimationFake2 = new FakePuzzleGem[7];
	public static int fakeGemCounter = 0;
	/// <summary>
	/// Picture that follows the finger. The hand icon, clock and time bar are parented to it in
	/// MyStart.
	/// </summary>
	public static FollowMouse fakeCurrentGem;
	
	public static Color[] textColors = new Color[5];

	public static GameObject inactiveMaskGO;
	public static Renderer inactiveMaskR;
	public static AnimateEffect inactiveMaskScript;

	public static float comboDamageMultiplier {
		get { return _comboDamageMultiplierM.Value; }
		set { _comboDamageMultiplierM.Value = value; }
	}
	private static OBDEZA.MFloatParam _comboDamageMultiplierM = new OBDEZA.MFloatParam();
	public static float comboHeartMultiplier {
		get { return _comboHeartMultiplierM.Value; }
		set { _comboHeartMultiplierM.Value = value; }
	}
	private static OBDEZA.MFloatParam _comboHeartMultiplierM = new OBDEZA.MFloatParam();
	public static GUIBar puzzleTimeBar;
	public static Transform handIconT;
	public static Renderer handIconR;
	public static Transform handClockT;
	public static Renderer handClockR;
	public Transform timeBarPrefab;
	public Transform clockTKPrefab;
	public Transform handTKPrefab;
	public static Transform timeBarT;
	public Texture[] timeBarTextures;
	public Texture[] handIconTextures;
	public static GameObject timeBarGO;
	public static TimeBar timeBar;
	public static AnimateEffect[] timeBarAnimateEffect = new AnimateEffect[1];
	/// <summary>
	/// Countdown length for the next move. endWholeRound resets it to oriTimeBarCountDownTime, so a
	/// change made here lasts one round.
	/// </summary>
	public static float timeBarCountDownTime {
		get { return _timeBarCountDownTimeM.Value; }
		set { _timeBarCountDownTimeM.Value = value; }
	}
	public static OBDEZA.MFloatParam _timeBarCountDownTimeM = new OBDEZA.MFloatParam();
	public static float oriTimeBarCountDownTime {
		get { return _oriTimeBarCountDownTimeM.Value; }
		set { _oriTimeBarCountDownTimeM.Value = value; }
	}
	public static OBDEZA.MFloatParam _oriTimeBarCountDownTimeM = new OBDEZA.MFloatParam();
	public static float puzzlePieceHeight;
	/// <summary>
	/// Per-element flags and counts, indexed by element id; the drop pools here use ids 1 to 6.
	/// endWholeRound clears the two flag arrays, and passNextEatGem clears
	/// haveErasedEachGemMoveDown before each refill.
	/// </summary>
	public static bool[] haveErasedEachRound = new bool[7];
	public static bool[] haveErasedLv2EachRound = new bool[7];
	public static int[] haveErasedEachGemMoveDown = new int[7];
	public static bool haveMoved = false;
	/// <summary>
	/// Adds one per membership in a run, so a gem where a row run and a column run cross adds two.
	/// </summary>
	public static int numMarkedForRemoval = 0;
	public static bool haveExtraRound = false;
	/// <summary>
	/// Queued forced drops per element id. The refill in passNextEatGem fills some cleared cells
	/// from these queues before using random elements; a group of five or more queues one lv2 drop
	/// of its element.
	/// </summary>
	public static int[] mustDropNumOfLv2 = new int[7];
	public static int[] mustDropNumOfLv1 = new int[7];
	private static Labyrinth lab;
	public static SkillEffect skillEffect;
	public static GUIGroup guiGroup;
	public static Transform puzzleStartDetectButtonT;
	public static GameObject puzzleStartDetectButtonGO;
	public static Mesh puzzleStartDetectButtonMesh;
	
	public static bool useFixedDrop = false;
	/// <summary>
	/// Elements used in order by the fixed-drop refill. tmpCount restarts at 0 on every refill
	/// pass, so each pass may consume at most these nine entries.
	/// </summary>
	public static int[] fixedDropArray = new int[]{2,6,1,3,6,2,4,5,1};
	
	/// <summary>
	/// Pool of element ids that random picks draw from, uniformly by index. An id listed several
	/// times is proportionally more likely. GetCanOnlyDropElement resets the pool and
	/// AddDropChanceToElement extends it.
	/// </summary>
	public static int[] canOnlyHaveThisElement;
	
	public static bool duringPuzzleRound = false;
	public static bool duringPuzzleRoundBeforeCheckDie = false;
	public static bool duringPlayerRound = false;
	public static bool isTempDisableCanNextStep = false;
	/// <summary>
	/// When true, releasing the touch keeps the countdown running, and the next touch-down
	/// continues the same bar. endPlayerRoundFromTimeBar clears it before ending the round.
	/// </summary>
	public static bool isFreeToMoveWithinTime;
	
	/// <summary>
	/// Per-move drag statistics for endWholeRound's straight-line check: frames judged not
	/// straight, whether the current frame is the first of a move, frames with any drag movement,
	/// and swaps made.
	/// </summary>
	public static int numNotMoveGemInStraightLine;
	public static bool isFirstFrameAfterMoveGem;
	public static int timeChangedPosThisMoveGem;
	public static int timeGemMovedThisMoveGem;
	
	/// <summary>
	/// Full eight-row gem and position arrays, kept while HideExtraGem has play running on the
	/// bottom 30.
	/// </summary>
	private static PuzzleGem[] allPuzzleGems;
	private static Vector3[] allPuzzleGemsPos;
	
	private static TextAni1 comboTextAni;
	private static Renderer comboTextR;
	
	public static GameObject gameOverTextGO;
	/// <summary>
	/// GameOver2 waits until this drops to zero before the pieces fall.
	/// </summary>
	public static int blockGameOverAniCounter;
	
	public static GemWithBorder[] gemWithBorder;
	public static GemBorderPoint[] gemBorderPoint;
	public static GemBorder[] gemBorder;
	
	public static void disable()
	{
		GUILib.disable (guiGroup);
	}
	
	public static void enable()
	{
		GUILib.enable (guiGroup);
	}
	
	public static bool timeBarStarted = false;
	
	
	/// <summary>
	/// Registers this component as the shared instance. It also disables itself, so Update does not
	/// run until buttonDownFunction enables it for a drag.
	/// </summary>
	public void Awake()
	{
		JO.gamePlay = GamePlay.getInstance();
		JO.puzzle = this;
		instance = this;
		lab = Labyrinth.instance;
		skillEffect = JO.gamePlay.skillEffect;
		enabled = false;
	}
	
	/// <summary>
	/// Number of equal neighbouring pairs in the current run, so a run of n gems leaves it at n -
	/// 1. It is reset after every run, so runs never carry across rows or columns.
	/// </summary>
	private static int numOfSameElement = 0;
	private static int currentCheckingElement;
	private static int mayBeRemovedCounter;
	private static PuzzleGem[] mayBeRemoved = new PuzzleGem[maxLineCount];
	/// <summary>
	/// Rows in play: 5 normally, 8 while the extra rows are shown. numOfPuzzleGem is always kept at
	/// vertLineCount * 6.
	/// </summary>
	private static int vertLineCount = 5;
	public static int numOfPuzzleGem = 30;
	public static void ReInit()
	{
		GetCanOnlyDropElement();
	}
	
	/// <summary>
	/// Builds the board once. It sizes the arrays for eight rows, creates the touch area and 48 gem
	/// objects with no three-in-a-row, then the drag helpers and the time bar. It then hides every
	/// gem and calls HideExtraGem so play starts on the bottom 30. AniAppear and StartingAnimation
	/// are the methods here that switch gem renderers back on.
	/// </summary>
	public void MyStart()
	{
		// Must run before the gem loop, which fills puzzleGems for vertLineCount rows: 8 rows and
		// 48 gems.
		ChangePuzzleSize(3);
		
		guiGroup = puzzleGUIGroup = GUILib.start(0);
		puzzleWorldWidth = GUILibObject.width/horiLineCount;
		puzzleUpperPartWorldHeight = GUILibObject.height*puzzlePartStartY;
		
		// Invisible hit area over the board, with buttonDownFunction as its press callback. Its
		// renderer is destroyed below, leaving only the collider.
		puzzleStartDetectButtonT = GUILib.addButton(0f, puzzlePartStartY, 1f, 5f/6f*GUILibObject.widthToHeight, null,buttonDownFunction, null, null);
		puzzleStartDetectButtonGO = GUILibObject.tmpGO;
		puzzleStartDetectButtonMesh = CreateRect.tmpMesh;
		// Moves the area to the world origin, so the vertex coordinates that HideExtraGem and
		// DisplayExtraGem later write are measured from there.
		puzzleStartDetectButtonT.position = new Vector3( 0, 0, puzzleStartDetectButtonT.position.z);
		Object.Destroy(CreateRect.tmpR);
		
		ReInit();

        enabled = false;
		
		// One cell's height as a fraction of screen height (width / 6 over height), since cells
		// are square.
		puzzlePieceHeight = (GUILibObject.width/6)/GUILibObject.height;
		
		textColors[0] = Color.red;
		textColors[1] = Color.blue;
		textColors[2] = Color.yellow;
		textColors[3] = Color.magenta;
		textColors[4] = ColorLib.pink;
		
		bool havePuzzleGemOnLeftUpW, havePuzzleGemOnLeftW;
		
		GUILib.beginGroup(0, puzzlePartStartY, 1f, 1f);
		{
			GUILibObject.currentGUILayer = -3;
			
			GUILib.startUsePureColorShader();
            GUILib.endUseGUIShader();
            boardT = GUILib.addPic(0f, -0.046875f, 1f, boardTexture, null);
            CreateRect.tmpR.sharedMaterial.shader = ShaderLib.instance.tex_A_Shader;
			
			GUILibObject.currentGUILayer = 2;
            // Fills rows top to bottom and left to right, so each new gem already has two gems on
            // its left and two above. When the two on the left share an element, or the two above
            // do, that element is excluded, so the new board has no three-in-a-row in any row or
            // column.
            for (int i = 0; i < vertLineCount; i++) // y
            {
                for (int j = 0; j < horiLineCount; j++) // x
                {
                    havePuzzleGemOnLeftW = false;
                    havePuzzleGemOnLeftUpW = false;
                    
                    if (j > 1)
                    {
                        if (puzzleGems[puzzleGemsCounter - 1].element == puzzleGems[puzzleGemsCounter - 2].element)
                        {
                            havePuzzleGemOnLeftW = true;
                        }
                    }
                    if (i > 1)
                    {
                        // puzzleGemsCounter - 12 is two rows up; this literal assumes six columns.
                        if (puzzleGems[puzzleGemsCounter - horiLineCount].element == puzzleGems[puzzleGemsCounter - 12].element)
                        {
                            havePuzzleGemOnLeftUpW = true;
                        }
                    }
                    if (havePuzzleGemOnLeftW && havePuzzleGemOnLeftUpW)
                    {
                        tmpInt = randomElementExcept(puzzleGems[puzzleGemsCounter - 1].element, puzzleGems[puzzleGemsCounter - horiLineCount].element);
                    }
                    else if (havePuzzleGemOnLeftW)
                    {
                        tmpInt = randomElementExcept(puzzleGems[puzzleGemsCounter - 1].element);
                    }
                    else if (havePuzzleGemOnLeftUpW)
                    {
                        tmpInt = randomElementExcept(puzzleGems[puzzleGemsCounter - horiLineCount].element);
                    }
                    else
                    {
                        tmpInt = randomElement();
                    }
                    
                    // The offset -(vertLineCount - 5) / 6 lifts the board by one sixth of the
                    // width per extra row. With 8 rows it is -0.5, so the top three rows sit above
                    // the normal area and the bottom five land where a 30-gem board sits.
                    tmpT = GUILib.addPicRelateToWidth(0f + j / (float)horiLineCount, -(vertLineCount-5) / 6f + i / (float)6, 1/(float)horiLineCount, MaterialLib.puzzleMat, MaterialLib.lv1GemUV[tmpInt]);
                    puzzleGems[puzzleGemsCounter] = tmpT.gameObject.AddComponent<PuzzleGem>();
                    puzzleGems[puzzleGemsCounter].init(tmpT, j, i, tmpInt);
					puzzleGemsCounter++;
                }
            }
			
			PuzzleGem.StaticInit(puzzleGems[0].splittedPieces_Mesh);
			
			GUILib.addPicRelateToWidth(0f,0f, 1/(float)horiLineCount, MaterialLib.puzzleMat, MaterialLib.lv1GemUV[tmpInt]);
			fakeCurrentGem = GUILibObject.tmpGO.AddComponent<FollowMouse>();
            
            GUILibObject.currentGUILayer = 11;
			
			GUILibObject.currentGUILayer = 6;
			
			// Read while all eight rows are laid out. highestY is the top row's y, and
			// yDifferenceBetweenElement is row 0 minus row 1, the positive vertical step used to
			// stack cleared gems above the board. HideExtraGem later moves highestY to the top
			// visible row; the step stays.
			PuzzleGem.highestY = PuzzleGem.positions[0].y;
			PuzzleGem.yDifferenceBetweenElement = PuzzleGem.positions[0].y - PuzzleGem.positions[horiLineCount].y;
			
			// The hand icon and clock sit above the finger-following picture. Their renderers stay
			// off until the countdown starts.
			handIconT = GUILib.addGORelateToWidth(0f, 0f, 0.058f, 0.085f, Instantiate(handTKPrefab) as Transform, ScaleMode.StretchToFill);
			handIconR = handIconT.renderer;
			
			handClockT = GUILib.addGORelateToWidth(0.037f, 0.048f, 0.032f, 0.040f, Instantiate(clockTKPrefab) as Transform, ScaleMode.StretchToFill);
			handClockR = handClockT.renderer;
			
			handClockT.parent = handIconT;
			
			handIconR.enabled = false;
			handClockR.enabled = false;
			
			timeBarAnimateEffect[0] = handClockT.gameObject.AddComponent<Animate_PeriodicRotation>().Init();
			
			timeBarT = GUILib.addGO(0,0,0.09f,0.015f, Instantiate(timeBarPrefab) as Transform, ScaleMode.StretchToFill);
			timeBarGO = timeBarT.gameObject;
			
			// Registers endPlayerRoundFromTimeBar as the TimeBar's callback.
			timeBar = timeBarGO.AddComponent<TimeBar>().init(endPlayerRoundFromTimeBar, true);
			
			// Places the hand icon and time bar 0.1 screen heights above the finger picture, then
			// parents them to it so they follow the drag.
			handIconT.position = new Vector3(fakeCurrentGem.myT.position.x, fakeCurrentGem.myT.position.y+GUILibObject.height*0.1f, handIconT.position.z);
			timeBarT.position = new Vector3(fakeCurrentGem.myT.position.x, fakeCurrentGem.myT.position.y+GUILibObject.height*0.1f, timeBarT.position.z);
			
			
			handIconT.parent = fakeCurrentGem.myT;
			timeBarT.parent = fakeCurrentGem.myT;
		}
		GUILib.endGroup();
		GUILib.end(true);
		
		
		// Picture for the held gem. buttonDownFunction puts it on the starting cell with the gem's
		// UVs, and buttonOverFunctionLast animates it between cells.
		gemAnimationFake1 = GUILib.addPicRelateToWidth(0f,0, 1/(float)horiLineCount, MaterialLib.puzzleAlpha20Mat, MaterialLib.lv1GemUV[1]).gameObject.AddComponent<FakePuzzleGem>();
		gemAnimationFake1.init();
		
		for (int i = 0; i < gemAnimationFake2.Length; i++)
		{
			// Copies of gem 0 carrying a FakePuzzleGem. They hide their renderer once their move
			// ends.
			gemAnimationFake2[i] = ((PuzzleGem)Instantiate(puzzleGems[0])).gameObject.AddComponent<FakePuzzleGem>();
			gemAnimationFake2[i].init();
			gemAnimationFake2[i].rotateAround.disableRendererAfterMove = true;
		}
		
		GUILibObject.currentGUILayer = 0;
		// Hides all 48 board gems until an appear animation shows them.
		for (int i = 0; i < numOfPuzzleGem; i++)
		{
			puzzleGems[i].myR.enabled = false;
		}
		
		GUILibObject.currentGUILayer = -1;
		_InitComboText();
		HideExtraGem();
	}
	
	/// <summary>
	/// Coroutine: after 0.5 s it tilts every gem by up to 80 degrees per axis, shows it, and
	/// rotates it back to zero over 0.5 s.
	/// </summary>
	private IEnumerator StartingAnimation()
	{
		yield return new WaitForSeconds(0.5f);
		for (int i = 0; i < numOfPuzzleGem; i++)
		{
			puzzleGems[i].myT.eulerAngles = new Vector3(80f * Random.value, 80f * Random.value, 80f * Random.value);
			puzzleGems[i].myR.enabled = true;
			puzzleGems[i].myGO.AddComponent<AnimateOnce_Rotation_Target>().Init(Vector3.zero, 0.5f, -1, AniEndAction.disableGO);
		}
	}
	
	public static void boardVibrate()
	{
		for (int i = 0; i < numOfPuzzleGem; i++)
		{
			puzzleGems[i].animateVibrate.reInit();
		}
	}
	
	/// <summary>
	/// Index is Random.value times the pool length, truncated. Example: 6 entries and 0.5 give
	/// index 3.
	/// </summary>
	public static int randomElement()
	{
		return canOnlyHaveThisElement[((int)(Random.value*canOnlyHaveThisElement.Length))];
	}

	/// <summary>
	/// Redraws until the pick differs from exceptValue, so the pool must hold at least one other
	/// element.
	/// </summary>
	public static int randomElementExcept(int exceptValue)
	{
		int tmp;
		do
		{
			tmp = canOnlyHaveThisElement[((int)(Random.value*canOnlyHaveThisElement.Length))];
		}while(tmp == exceptValue);

		return tmp;
	}

	/// <summary>
	/// Redraws until the pick differs from both values, so the pool must hold an element other than
	/// both.
	/// </summary>
	public static int randomElementExcept(int exceptValue1, int exceptValue2)
	{
		int tmp;
		do
		{
			tmp = canOnlyHaveThisElement[((int)(Random.value*canOnlyHaveThisElement.Length))];
		}while(tmp == exceptValue1 || tmp == exceptValue2);
		
		return tmp;
	}
	
	/// <summary>
	/// Starts the countdown, icons and move event straight away, as buttonOverFunctionLast does on
	/// a move's first swap, but without StartNewTimeBar and without needing a swap.
	/// </summary>
	public static void ForceMouseButtonDowm()
	{
		RestoreGameplay.AddEnemyRoundToSave();
		
		handIconT.position = new Vector3(fakeCurrentGem.myT.position.x, fakeCurrentGem.myT.position.y+GUILibObject.height*0.1f, handIconT.position.z);
		timeBarStarted = true;
		handIconR.enabled = true;
		handClockR.enabled = true;
		timeBar.start(timeBarCountDownTime);
		for (int i = 0; i < timeBarAnimateEffect.Length; i++)
		{
			timeBarAnimateEffect[i].enabled = true;
		}
		
		SkillInstance.StartMoveGemEvent();
	}
	
	/// <summary>
	/// Press callback of the board's hit area; ignored while a drag is active. It makes the gem
	/// under the touch currentGem, records its cell in lastPos, enables this component so Update
	/// runs, and shows the attack hint for its element. The countdown is not started here:
	/// timeBarStarted is cleared unless free moving keeps a running bar, so buttonOverFunctionLast
	/// starts it on the first swap.
	/// </summary>
	public void buttonDownFunction(Transform t=null)
	{
		if(!activated)
		{
			Labyrinth.ReInitBattleZoneEnemyPredict();
			
			duringPuzzleRound = duringPuzzleRoundBeforeCheckDie = duringPlayerRound = true;
			
			enabled = true; // start the puzzle
			
			GUILibObject.DisableGUIButton();

			_GetTouchedGem();
			
			currentGem = puzzleGems[touchedGemY*horiLineCount + touchedGemX];
			lastPos = currentGem.pos;

			currentGem.currentGem();


			if(!isFreeToMoveWithinTime || timeBar.enabled == false)
			{
				timeBarStarted = false;
			}

			handIconT.position = new Vector3(fakeCurrentGem.myT.position.x, fakeCurrentGem.myT.position.y+GUILibObject.height*0.1f, handIconT.position.z);
			
			activated = true;
			
			gemAnimationFake1.myT.position = new Vector3(PuzzleGem.positions[lastPos].x, PuzzleGem.positions[lastPos].y, gemAnimationFake1.myT.position.z);
			gemAnimationFake1.myR.enabled = true;
			gemAnimationFake1.mesh.uv = currentGem.mesh.uv;
			
			lab.DisplayAttackHint(currentGem.element);
		}
	}
	
	/// <summary>
	/// Same as buttonDownFunction, but it drives Tutorial instead of this component's Update. It
	/// ends the tutorial's start-gem animation, records startGemPos, copies the touched cell to the
	/// tutorial, and has no activated guard.
	/// </summary>
	public void buttonDownFunctionFromTutorial(Transform t=null)
	{
		Labyrinth.ReInitBattleZoneEnemyPredict();
		if(Tutorial.instance.startGemAni != null)
		{
		    Tutorial.instance.startGemAni.aniEndAction = AniEndAction.destroyScript;
		    Tutorial.instance.startGemAni.end();
            Tutorial.instance.gemWithAni.myR.sharedMaterial = MaterialLib.puzzleMat;
		}
		
		duringPuzzleRound = duringPuzzleRoundBeforeCheckDie = duringPlayerRound = true;
		
		Tutorial.instance.enabled = true; // start the puzzle

		_GetTouchedGem();
		Tutorial.instance.touchedGemX = touchedGemX;
		Tutorial.instance.touchedGemY = touchedGemY;
		
		currentGem = puzzleGems[touchedGemY*horiLineCount + touchedGemX];
		startGemPos = currentGem.pos;
		lastPos = currentGem.pos;
		
		currentGem.currentGem();
		
		
		if(!isFreeToMoveWithinTime || timeBar.enabled == false)
		{
			timeBarStarted = false;
		}
		
		handIconT.position = new Vector3(fakeCurrentGem.myT.position.x, fakeCurrentGem.myT.position.y+GUILibObject.height*0.1f, handIconT.position.z);
		
		activated = true;
		
		gemAnimationFake1.myT.position = new Vector3(PuzzleGem.positions[lastPos].x, PuzzleGem.positions[lastPos].y, gemAnimationFake1.myT.position.z);
		gemAnimationFake1.myR.enabled = true;
		gemAnimationFake1.mesh.uv = currentGem.mesh.uv;
		
		lab.DisplayAttackHint(currentGem.element);
	}
	
	/// <summary>
	/// Swap for a cell passed over between frames. The crossed gem goes to lastPos and lastPos
	/// becomes its old cell, so the held gem's logical position follows the finger. The crossed gem
	/// is hidden while one of the seven animated copies plays its move.
	/// </summary>
	public void buttonOverFunction(int x, int y)
	{
		timeGemMovedThisMoveGem++;
		
		nextGem = puzzleGems[y*horiLineCount+x];
		tmpPos = nextGem.pos;
		
		nextGem.renderer.enabled = false;
		nextGem.moveTo(lastPos);
		// Flag for the copy's animation, chosen by the direction from lastPos to tmpPos. A target
		// further right gives true, further left false. In the same column, a lower target (larger
		// row) gives false, otherwise true. Example: lastPos 7 to tmpPos 13 is the same column,
		// and 13 / 6 = 2 > 7 / 6 = 1, so false.
		if(tmpPos %6 > lastPos %6)
		{
			tmpBool = true;
		}
		else if(tmpPos %6 < lastPos %6)
		{
			tmpBool = false;
		}
		else if(tmpPos / 6 > lastPos / 6)
		{
			tmpBool = false;
		}
		else
		{
			tmpBool = true;
		}
		gemAnimationFake2[fakeGemCounter].mesh.uv = nextGem.mesh.uv;
		gemAnimationFake2[fakeGemCounter].moveToPos(tmpPos, lastPos, tmpBool, nextGem);
		// Cycles through the seven copies, wrapping to 0 after index 6.
		if(++ fakeGemCounter >= gemAnimationFake2.Length)
			fakeGemCounter = 0;
		
		lastPos = tmpPos;
	}
	
	/// <summary>
	/// Swap for the cell the finger ends on this frame. Besides the work of buttonOverFunction, it
	/// starts the countdown on the move's first swap, plays the move sound, sets haveMoved, and
	/// animates gemAnimationFake1 from lastPos to the new cell.
	/// </summary>
	public void buttonOverFunctionLast(int x, int y)
	{
		timeGemMovedThisMoveGem++;
		
		if(!timeBarStarted)
		{
			// Runs once per move. The enemy round is saved before the timer starts, and
			// timeBarStarted stops this block from repeating on later swaps.
			StartNewTimeBar(timeBarCountDownTime);
			
			RestoreGameplay.AddEnemyRoundToSave();
			
			timeBarStarted = true;
			handIconR.enabled = true;
			handClockR.enabled = true;
			timeBar.start(timeBarCountDownTime);
			for (int i = 0; i < timeBarAnimateEffect.Length; i++)
			{
				timeBarAnimateEffect[i].enabled = true;
			}
			
			SkillInstance.StartMoveGemEvent();
		}

		AudioController.sfx.Play(Sound1.instance.moveGem);
		haveMoved = true;
		
		nextGem = puzzleGems[y*horiLineCount+x];
		tmpPos = nextGem.pos;
		
		nextGem.renderer.enabled = false;
		nextGem.moveTo(lastPos);
		if(tmpPos %6 > lastPos %6)
		{
			tmpBool = true;
		}
		else if(tmpPos %6 < lastPos %6)
		{
			tmpBool = false;
		}
		else if(tmpPos / 6 > lastPos / 6)
		{
			tmpBool = false;
		}
		else
		{
			tmpBool = true;
		}
		gemAnimationFake1.moveToPos(lastPos, tmpPos, tmpBool);
		gemAnimationFake2[fakeGemCounter].mesh.uv = nextGem.mesh.uv;
		gemAnimationFake2[fakeGemCounter].moveToPos(tmpPos, lastPos, tmpBool, nextGem);
		if(++ fakeGemCounter >= gemAnimationFake2.Length)
			fakeGemCounter = 0;
		
		lastPos = tmpPos;
	}
	
	/// <summary>
	/// Tutorial version of buttonOverFunctionLast. It neither counts timeGemMovedThisMoveGem nor
	/// raises StartMoveGemEvent.
	/// </summary>
	public void buttonOverFunctionFromTutorial(int x, int y)
	{
		if(!timeBarStarted)
		{
			StartNewTimeBar(timeBarCountDownTime);
			
			RestoreGameplay.AddEnemyRoundToSave();
			
			timeBarStarted = true;
			handIconR.enabled = true;
			handClockR.enabled = true;
			timeBar.start(timeBarCountDownTime);
			for (int i = 0; i < timeBarAnimateEffect.Length; i++)
			{
				timeBarAnimateEffect[i].enabled = true;
			}
		}
		
		AudioController.sfx.Play(Sound1.instance.moveGem);
		haveMoved = true;
		
		nextGem = puzzleGems[y*horiLineCount+x];
		tmpPos = nextGem.pos;
		
		nextGem.renderer.enabled = false;
		nextGem.moveTo(lastPos);
		if(tmpPos %6 > lastPos %6)
		{
			tmpBool = true;
		}
		else if(tmpPos %6 < lastPos %6)
		{
			tmpBool = false;
		}
		else if(tmpPos / 6 > lastPos / 6)
		{
			tmpBool = false;
		}
		else
		{
			tmpBool = true;
		}
		gemAnimationFake1.moveToPos(lastPos, tmpPos, tmpBool);
		gemAnimationFake2[fakeGemCounter].mesh.uv = nextGem.mesh.uv;
		gemAnimationFake2[fakeGemCounter].moveToPos(tmpPos, lastPos, tmpBool, nextGem);
		if(++ fakeGemCounter >= gemAnimationFake2.Length)
			fakeGemCounter = 0;
		
		lastPos = tmpPos;
	}
	
	/// <summary>
	/// Maps the first touch to a cell, so a touch must be present. The column is x over the cell
	/// width, clamped to 0..5. Adding puzzleUpperPartWorldHeight to the negative y gives the
	/// distance below the board's top, and the last term lifts that top one cell per row beyond
	/// five. Example with 5 rows: a touch 2.5 cells below the top gives row 2. Touches off the
	/// board clamp to the nearest edge cell.
	/// </summary>
	private void _GetTouchedGem()
	{
		Vector3 mousePos = GUILib.screenToGUIWorldPos(Input.touches[0].position ,-1);
		
		touchedGemX = (int)(mousePos.x /puzzleWorldWidth);
		
		if (touchedGemX > 5)
		{
			touchedGemX = 5;
		}
		else if (touchedGemX < 0)
		{
			touchedGemX = 0;
		}
		
		touchedGemY = (int)(-(mousePos.y + puzzleUpperPartWorldHeight - puzzleWorldWidth*(vertLineCount-5))/puzzleWorldWidth);
		if (touchedGemY < 0)
		{
			touchedGemY = 0;
		}
		else if (touchedGemY > vertLineCount-1)
		{
			touchedGemY = vertLineCount-1;
		}
	}
	
	/// <summary>
	/// Finds runs of three or more equal elements and either starts eating or ends the move. Row
	/// runs, then column runs, become gemAte groups and their gems are marked for removal. Touching
	/// groups of one element are merged, then groups sharing a gem. If anything matched, every gem
	/// gets its post-fall position and puzzleGems is reordered; otherwise haveEatenGem and
	/// haveMoved choose the next step.
	/// </summary>
	public static void detect()
	{
		// Only indices below numGemAteCounter are read later, so numGemAte itself needs no
		// clearing.
		for (i = 0; i < numGemAteMovedToGroup.Length; i++)
		{
			numGemAteMovedToGroup[i] = -1;
			movedDuringCheckNextTo[i] = false;
		}
		numGemAteCounter = 0;
		gemAteCounter = 0;
		mayBeRemovedCounter = 0;
		tmpBool = false;
		
		// Row scan. Example row A A A B B C: the A pairs grow mayBeRemoved to three and
		// numOfSameElement to 2. The A-B mismatch flushes a group of 3. The B pair reaches only 1,
		// so the B-C mismatch discards it.
		for (i = 0; i < vertLineCount; i++)
		{
			for (j = 0; j < (horiLineCount-1); j++)
			{
				
				currentCheckingElement = puzzleGems[i*horiLineCount+j].element;
				
				
				if (currentCheckingElement == puzzleGems[i*horiLineCount+j+1].element)
				{
					if (mayBeRemovedCounter == 0)
					{
						mayBeRemoved[0] = puzzleGems[i*horiLineCount+j];
						mayBeRemoved[1] = puzzleGems[i*horiLineCount+j+1];
						mayBeRemovedCounter = 2;
					}
					else
					{
						mayBeRemoved[mayBeRemovedCounter++] = puzzleGems[i*horiLineCount+j+1];
					}
					numOfSameElement++;
					
					// Last pair of the row: flush the run here, because the next comparison starts
					// a new row.
					if (j == horiLineCount - 2)
					{
						if (numOfSameElement >= 2)
						{
							// Group length is numOfSameElement + 1. The group gets the next index,
							// and its gems go into that group's slice of gemAte.
							numGemAte[numGemAteCounter++] = numOfSameElement+1;
							
							tmpBool = true;
							
							for (a = 0; a < mayBeRemovedCounter; a++)
							{
								gemAte[(numGemAteCounter-1)*eatGemSeparateValue+a] = mayBeRemoved[a];
								numMarkedForRemoval++;
								puzzleGems[mayBeRemoved[a].pos].markedForRemoval = true;
							}
						}
						numOfSameElement = 0;
						mayBeRemovedCounter = 0;
					}
				}
				else
				{
					if (numOfSameElement >= 2)
					{
						numGemAte[numGemAteCounter++] = numOfSameElement+1;
						
						tmpBool = true;
						
						// remove all gems
						for (a = 0; a < mayBeRemovedCounter; a++)
						{
							gemAte[(numGemAteCounter-1)*eatGemSeparateValue+a] = mayBeRemoved[a];
							numMarkedForRemoval++;
							puzzleGems[mayBeRemoved[a].pos].markedForRemoval = true;
						}
					}
					numOfSameElement = 0;
					mayBeRemovedCounter = 0;
				}
			}
		}
		
		// Groups below this index are row runs; groups from it up to numGemAteCounter are column
		// runs.
		int horiEndPos = numGemAteCounter;
		
		// Column scan with the same rules, flushing at the last pair of each column.
		for (j = 0; j < horiLineCount; j++)
		{
			for (i = 0; i < vertLineCount - 1; i++)
			{
				currentCheckingElement = puzzleGems[i*horiLineCount+j].element;
				
				
				if (currentCheckingElement == puzzleGems[(i+1)*horiLineCount+j].element)
				{
					if (mayBeRemovedCounter == 0)
					{
						mayBeRemoved[0] = puzzleGems[i*horiLineCount+j];
						mayBeRemoved[1] = puzzleGems[(i+1)*horiLineCount+j];
						mayBeRemovedCounter = 2;
					}
					else
					{
						mayBeRemoved[mayBeRemovedCounter++] = puzzleGems[(i+1)*horiLineCount+j];
					}
					numOfSameElement++;
					
					if (i == vertLineCount - 2)
					{
						if (numOfSameElement >= 2)
						{
							numGemAte[numGemAteCounter++] = numOfSameElement+1;
							
							tmpBool = true;
							
							for (a = 0; a < mayBeRemovedCounter; a++)
							{
								gemAte[(numGemAteCounter-1)*eatGemSeparateValue+a] = mayBeRemoved[a];
								numMarkedForRemoval++;
								puzzleGems[mayBeRemoved[a].pos].markedForRemoval = true;
							}
						}
						numOfSameElement = 0;
						mayBeRemovedCounter = 0;
					}
				}
				else
				{
					if (numOfSameElement >= 2)
					{
						numGemAte[numGemAteCounter++] = numOfSameElement+1;
						
						tmpBool = true;
						
						// remove all gems
						for (a = 0; a < mayBeRemovedCounter; a++)
						{
							gemAte[(numGemAteCounter-1)*eatGemSeparateValue+a] = mayBeRemoved[a];
							numMarkedForRemoval++;
							puzzleGems[mayBeRemoved[a].pos].markedForRemoval = true;
						}
					}
					numOfSameElement = 0;
					mayBeRemovedCounter = 0;
				}
			}
		}
		
		// Merges touching column groups of one element into the lower-indexed group. Example: a
		// 2-by-3 block of one element gives two column groups of 3 and no row run, and the two
		// merge into one group of 6.
		for(i=horiEndPos; i<numGemAteCounter; i++)
		{
			for(j=i+1; j<numGemAteCounter; j++)
			{
				if(_haveNextToAndSameElement(i, j))
				{
					_CombineComboBlock(i, j);
				}
			}
		}
		
		// Same merge among the row groups.
		for(a=0; a<horiEndPos; a++)
		{
			for(b=a+1; b<horiEndPos; b++)
			{
				if(_haveNextToAndSameElement(a, b))
				{
					_CombineComboBlock(a, b);
				}
			}
		}
		
		// Merges groups that contain the same gem, such as a row and a column crossing.
		// numGemAte[i] grows while j walks it, so gems taken from one group are themselves checked
		// against later groups. Example: row group [g1,g2,g3] and column group [g3,g9,g15] share
		// g3, so the first becomes [g1,g2,g3,g9,g15], one group of 5.
		for(i=0; i<numGemAteCounter; i++)
		{
			if(movedDuringCheckNextTo[i])
				continue;
			
			for(j=0; j<numGemAte[i]; j++)
			{
				for(a=i+1; a<numGemAteCounter; a++)
				{
					if(movedDuringCheckNextTo[a])
						continue;
					for(b=0; b<numGemAte[a]; b++)
					{
                        // Compares gem objects, so the match is the same gem, not merely the same
                        // element.
                        if (gemAte[i * eatGemSeparateValue + j] == gemAte[a * eatGemSeparateValue + b])
						{
                            if (numGemAteMovedToGroup[a] == i)
                                break;
                            if (numGemAteMovedToGroup[a] == -1)
                            {
                                for (int k = 0; k < numGemAte[a]; k++)
                                {
                                    if (k != b)
                                    {
                                        gemAte[i * eatGemSeparateValue + numGemAte[i]++] = gemAte[a * eatGemSeparateValue + k];
                                    }
                                }
                                numGemAteMovedToGroup[a] = i;
                                break;
                            }
                            else
                            {
                                // Group a was already absorbed into group tmp1, so group i's gems,
                                // except the shared one, also go to tmp1 and i is marked absorbed.
                                // The goto leaves every loop for i because its gems now belong
                                // elsewhere.
                                int tmp1 = numGemAteMovedToGroup[a];
                                for (int k = 0; k < numGemAte[i]; k++)
                                {
                                    if (k != j)
                                    {
                                        gemAte[tmp1 * eatGemSeparateValue +
                                               numGemAte[tmp1]++] = gemAte[i * eatGemSeparateValue + k];
                                    }
                                }
                                numGemAteMovedToGroup[i] = tmp1;
                                goto contin;
                            }
						}
					}
				}
				
			}
			contin:
				continue;
		}
		
		if (tmpBool)
		{
			// Number of cleared gems in each column.
			int[] numOfGemMarkedForRemovalEveryLine = new int[horiLineCount+2];
			for (i = 0; i < horiLineCount; i++)
			{
				for (j = vertLineCount - 1; j >= 0; j--)
				{
					if (puzzleGems[j*horiLineCount+i].markedForRemoval)
					{
						numOfGemMarkedForRemovalEveryLine[i]++;
					}
				}
			}

			tmpInt = 0;
			tmp2Int = 0;
			// Walks each column from the bottom. Surviving gems pack downward: the k-th survivor
			// from the bottom takes row vertLineCount - k and keeps its current position as its
			// start. The k-th cleared gem takes row (cleared - k) and starts k steps above the top
			// row, so all of them fall the same distance. Example with two cleared: the lower goes
			// to row 1 from one step up, the upper to row 0 from two steps up.
			for (i = 0; i < horiLineCount; i++)
			{
				for (j = vertLineCount - 1; j >= 0; j--)
				{
					if (puzzleGems[j*horiLineCount+i].markedForRemoval)
					{
						tmpInt++;
						tmpVector3 = PuzzleGem.positions[puzzleGems[j*horiLineCount+i].pos];
						puzzleGems[j*horiLineCount+i].oriPos = new Vector3(tmpVector3.x,PuzzleGem.highestY + PuzzleGem.yDifferenceBetweenElement * tmpInt, tmpVector3.z);
						puzzleGems[j*horiLineCount+i].pos = i + (numOfGemMarkedForRemovalEveryLine[i] - tmpInt) * horiLineCount;
					}
					else
					{
						puzzleGems[j*horiLineCount+i].oriPos = puzzleGems[j*horiLineCount+i].myT.position;
						tmp2Int++;
						puzzleGems[j*horiLineCount+i].pos = i + ( (vertLineCount) - tmp2Int) * horiLineCount;
					}
					// Counters restart after the top row, ready for the next column.
					if (j == 0)
					{
						tmp2Int = 0;
						tmpInt = 0;
					}
				}
			}
			// Re-sorts puzzleGems so each gem's index equals its new pos again.
			for (i = 0; i < numOfPuzzleGem; i++)
			{
				tmpPuzzleGems[puzzleGems[i].pos] = puzzleGems[i];
			}
			for (i = 0; i < numOfPuzzleGem; i++)
			{
				puzzleGems[i] = tmpPuzzleGems[i];
			}
			
			GUILibObject.DisableGUIButtonWithoutCount();
			
			numGemAteCounterEnd = numGemAteCounter;
			// detect returns right after this call, so the shared loop fields that passNextEatGem
			// reuses cannot disturb it.
			instance.passNextEatGem();
			
			haveEatenGem = true;
			return;
		}
		else
		{
			GUILibObject.DisableGUIButtonWithoutCount();
			// With neither a cascade nor a move, nothing happened this turn, and the whole round
			// ends once Labyrinth stops blocking it.
			if(haveEatenGem)//check is it an extra round
			{
				InactivatePuzzle.StartDarkenWithCount();
				lab.StartCountCombo();
			}
			else if(haveMoved)
			{
				InactivatePuzzle.StartDarkenWithCount();
				lab.ProcessPlayerRound();
			}
			else
			{
				CoroutineControl.instance.StartCoroutine(EnterEndWholeRound());
			}
		}
	}

	/// <summary>
	/// Eats one group per call: the highest-index group not absorbed into another. numGemAteCounter
	/// is left at that group's index, so a later call continues below it. When no group is left it
	/// refills instead: every gem goes to its fall start, cleared gems get new elements (queued
	/// forced drops first), and movePuzzleGem is enabled to animate the fall.
	/// </summary>
	public void passNextEatGem()
	{
		bool haveCombo = false;
		// Skips absorbed groups. Example: counter 3 with group 2 absorbed and group 1 not stops at
		// 2, and the decrement below eats group 1, leaving the counter at 1.
		while (numGemAteCounter > 0)
		{
			if (numGemAteMovedToGroup[numGemAteCounter - 1] < 0)
			{
				haveCombo = true;
				break;
			}
			numGemAteCounter--;
		}

		if (haveCombo)
		{
			// play animation and shit
			comboTextDisplayNum++;
			for (int i = 0; i < 115; i++)
			{
				dummyComboTextName[i] = comboTextDisplayNum;
			}
			numGemAteCounter--;
			Vector3 averagePosition = Vector3.zero;
			bool have5InARow_2 = false;
			
			int numGemAte_1 = numGemAte[numGemAteCounter];
			int puzzleGemAffectNum = 0;
			PuzzleGem[] tmpPuzzleGems = new PuzzleGem[numOfPuzzleGem];
			// Groups longer than six are passed through CheckNumGemAte, which keeps one gem per
			// lastPos and lowers numGemAte_1 to that count.
			if(numGemAte_1 > 6)
			{
				CheckNumGemAte(ref numGemAte_1, ref tmpPuzzleGems);
			}
			else
			{
				for(int i=0;i<numGemAte_1;i++)
				{
					tmpPuzzleGems[i] = gemAte[numGemAteCounter*eatGemSeparateValue + i];
				}
			}

			// Five or more gems also queue one lv2 drop of the group's element for the refill.
			if (numGemAte_1 >= 5)
			{
				have5InARow_2 = true;
				mustDropNumOfLv2[gemAte[numGemAteCounter*eatGemSeparateValue].element]++;
				AudioController.sfx.Play(Sound1.instance.eat5Gem);
				for (int i = 0; i < numGemAte_1; i++)
				{
					Instantiate(BriviriaParticleBank.instance.EleBAll_GO, tmpPuzzleGems[i].myT.position + new Vector3(0, 0, -2), Quaternion.identity);
				}
			}

			for (int i = 0; i < numGemAte_1; i++)
			{
				// Level-2 gems not upgraded this round count toward puzzleGemAffectNum and flag
				// their element.
				if (tmpPuzzleGems[i].lv == 2 && !tmpPuzzleGems[i].addedLvThisRound)
				{
					haveErasedLv2EachRound[tmpPuzzleGems[i].element] = true;
					puzzleGemAffectNum++;
				}
				averagePosition += tmpPuzzleGems[i].myT.position;
				AssetBank.comboParticleInner_PS.startColor = Element.ELEMENTCOLOR[tmpPuzzleGems[i].element];
				
				if(comboTextDisplayNum <= 3)
				{
					tmpPuzzleGems[i].Split();
					Object.Destroy(
						Instantiate(AssetBank.comboParticle, tmpPuzzleGems[i].myT.position, Quaternion.identity)
						, 0.33f);
				}
				else
				{
					tmpPuzzleGems[i].Split();
					// Particle lifetime shrinks 0.01 s per combo with a floor of 0.28 s. Combo 5
					// gives 0.31 s; combo 8 and above give 0.28 s.
					float lifeTime = (0.36f-0.01f*comboTextDisplayNum) < 0.28f ? 0.28f : (0.36f-0.01f*comboTextDisplayNum);
					Object.Destroy(
						Instantiate(AssetBank.comboParticle, tmpPuzzleGems[i].myT.position, Quaternion.identity)
						, lifeTime);
				}
				
				tmpPuzzleGems[i].myR.enabled = false;
				tmpPuzzleGems[i].isLockedFromEnableR = true;
			}
			// Centre of the eaten gems, passed to the skill and damage code with z set to -3.
			averagePosition /= (float)numGemAte_1;
			haveErasedEachRound[gemAte[numGemAteCounter*eatGemSeparateValue].element] = true;
			haveErasedEachGemMoveDown[gemAte[numGemAteCounter*eatGemSeparateValue].element]++;
			
			// The multipliers start at 1 and 0; EatComboEvent may change them by ref before EatGem
			// reads them.
			float damageMultiplier = 1;
			float hpMultiplier = 0;
			SkillInstance.EatComboEvent(numGemAte_1, puzzleGemAffectNum, gemAte[numGemAteCounter*eatGemSeparateValue].element, new Vector3(averagePosition.x, averagePosition.y, -3), tmpPuzzleGems, ref damageMultiplier, ref hpMultiplier);
			lab.EatGem(numGemAte_1, puzzleGemAffectNum, gemAte[numGemAteCounter*eatGemSeparateValue].element, new Vector3(averagePosition.x, averagePosition.y, -3), have5InARow_2, damageMultiplier, hpMultiplier);
			
			// Combos of 10 and above reuse sound slot 9.
			AudioController.sfx.Play(Sound1.instance.combo[comboTextDisplayNum >= 10 ? 9:comboTextDisplayNum]);
			
			if (comboTextDisplayNum > 1)
			{
				// Combo text appears only from the second group of a move.
				_DisplayCombo(comboTextDisplayNum);
				comboTextCounter++;
			}
		}
		else
		{
			//enter here means finished eating all gems and need to change down and add new gems
			for(i=0; i<numOfPuzzleGem; i++)
			{
				// Moves every gem to the oriPos set by detect. Survivors stay where they are and
				// cleared gems appear stacked above the top row, so the movement below animates
				// both.
				puzzleGems[i].myT.position = puzzleGems[i].oriPos;
				puzzleGems[i].myR.enabled = true;
			}
			
			SkillInstance.EventCalledBeforeNewGemMoveDown();
		
			for (i = 1; i <= 6; i++)
			{
				haveErasedEachGemMoveDown[i] = 0;
			}

			// Fixed drops: a cleared gem takes a queued lv2 drop first, then a queued lv1 drop,
			// scanning elements 1 to 6; otherwise it takes the next fixedDropArray entry.
			if (useFixedDrop)
			{
				int tmpCount = 0;	
				for (i = 0; i < numOfPuzzleGem; i++)
				{
					// Queues every gem not yet at its slot for MovePuzzleGem, appending at
					// posCounter.
					if (puzzleGems[i].myT.position != PuzzleGem.positions[i])
					{
						MovePuzzleGem.gem[MovePuzzleGem.posCounter] = puzzleGems[i].myT;
						MovePuzzleGem.targetPos[MovePuzzleGem.posCounter] = PuzzleGem.positions[i];
						MovePuzzleGem.posCounter++;
					}
					if (puzzleGems[i].markedForRemoval)
					{
						puzzleGems[i].lv = 1;
						puzzleGems[i].markedForRemoval = false;
						for (int e = 1; e <= 6; e++)
						{
							if (mustDropNumOfLv2[e] > 0)
							{
								mustDropNumOfLv2[e]--;
								puzzleGems[i].element = e;
								puzzleGems[i].lv = 2;
								puzzleGems[i].UpdateAppearance();
								goto continuenewloop;
							}
							else if (mustDropNumOfLv1[e] > 0)
							{
								mustDropNumOfLv1[e]--;
								puzzleGems[i].element = e;
								puzzleGems[i].UpdateAppearance();
								goto continuenewloop;
							}
						}
						
						puzzleGems[i].ChangeElementBeforeMoveDown(fixedDropArray[tmpCount++]);
					}
					continuenewloop:
						continue;
				}
			}
			else
			{
				// Total queued forced drops, spread at random over the cleared gems.
				int mustDropTotalGemToBeDropped = mustDropNumOfLv2[1] + mustDropNumOfLv2[2] + mustDropNumOfLv2[3] + mustDropNumOfLv2[4] + mustDropNumOfLv2[5] + mustDropNumOfLv2[6]
												+ mustDropNumOfLv1[1] + mustDropNumOfLv1[2] + mustDropNumOfLv1[3] + mustDropNumOfLv1[4] + mustDropNumOfLv1[5] + mustDropNumOfLv1[6];
				
				int totalNumOfGemMarkedForRemoval = 0;
				
				for (i = 0; i < numOfPuzzleGem; i++)
				{
					if (puzzleGems[i].markedForRemoval)
					{
						totalNumOfGemMarkedForRemoval++;
					}
				}
				
				for (i = 0; i < numOfPuzzleGem; i++)
				{
					if (puzzleGems[i].myT.position != PuzzleGem.positions[i])
					{
						MovePuzzleGem.gem[MovePuzzleGem.posCounter] = puzzleGems[i].myT;
						MovePuzzleGem.targetPos[MovePuzzleGem.posCounter] = PuzzleGem.positions[i];
						MovePuzzleGem.posCounter++;
					}
					if (puzzleGems[i].markedForRemoval)
					{
						puzzleGems[i].markedForRemoval = false;
						// The count of cleared gems still ahead is lowered before the test, so the
						// ratio uses gems after this one. Example: one forced drop and three
						// cleared gems: the first takes it with chance 1/2, and otherwise the
						// second takes it because the counts are then equal.
						totalNumOfGemMarkedForRemoval--;
						if (mustDropTotalGemToBeDropped > 0)
						{
							if (Random.value < (float)mustDropTotalGemToBeDropped / totalNumOfGemMarkedForRemoval || mustDropTotalGemToBeDropped == totalNumOfGemMarkedForRemoval)
							{
								mustDropTotalGemToBeDropped--;
								for (int e = 1; e <= 6; e++)
								{
									if (mustDropNumOfLv2[e] > 0)
									{
										mustDropNumOfLv2[e]--;
										puzzleGems[i].element = e;
										puzzleGems[i].lv = 2;
										puzzleGems[i].UpdateAppearance();
										goto continuenewloop;
									}
									else if (mustDropNumOfLv1[e] > 0)
									{
										mustDropNumOfLv1[e]--;
										puzzleGems[i].element = e;
										puzzleGems[i].UpdateAppearance();
										goto continuenewloop;
									}
								}
								goto continuenewloop;
							}
						}
						// Cleared gems without a forced drop get a random new element.
						puzzleGems[i].ChangeElementBeforeMoveDown();
					}
					continuenewloop:
						continue;
				}
			}

			movePuzzleGem.enabled = true;
		}
	}
	
	/// <summary>
	/// Ends combo counting. It hands over to the player round, flashes the combo text, and via
	/// CloseComboEffect fades it and zeroes its counts a second later.
	/// </summary>
	public static void EndCountCombo()
	{
		CoroutineControl.instance.StartCoroutine(CloseComboEffect());
		lab.ProcessPlayerRound();
        comboTextAni.Flash();
	}
	
	public static IEnumerator CloseComboEffect()
	{
		
		yield return new WaitForSeconds(1);
		
		comboTextAni.FadeOut();
		comboTextAni.comboNum = 0;
		comboTextAni.comboCount = 0;
	}
	
	/// <summary>
	/// TimeBar callback when the countdown ends. Free moving is cleared so endPlayerRound tears the
	/// timer down. In the tutorial, unless isTempDisableCanNextStep is set, Tutorial decides the
	/// next step instead.
	/// </summary>
	void endPlayerRoundFromTimeBar(Transform t1 = null)
	{
		isFreeToMoveWithinTime = false;
		
		if(isTutorial && !isTempDisableCanNextStep)
		{
			Tutorial.instance.checkCanNextStep();
		}
		else
		{
			endPlayerRound();
		}
	}
	
	/// <summary>
	/// Ends the drag. It clears activated, disables this component so Update stops, and drops the
	/// held gem at lastPos. With free moving off, the countdown and icons are stopped and input
	/// comes back through EnableGUIButton2; with it on, they keep running and EnableGUIButton is
	/// used. StopAllCoroutines stops only coroutines started on this component, not those on
	/// CoroutineControl.
	/// </summary>
	public void endPlayerRound()
	{
		Labyrinth.playerHealingDisplayHandler.ForceEndDisplay();
		
		lab.UnDisplayAttackHint();
		
		activated = false;
		
		if(!isFreeToMoveWithinTime)
		{
			EndNewTimeBar();
			gemAnimationFake1.myR.enabled = false;
			handIconR.enabled = false;
			handClockR.enabled = false;
			StopAllCoroutines();
			for (int i = 0; i < timeBarAnimateEffect.Length; i++)
			{
				timeBarAnimateEffect[i].enabled = false;
			}
			timeBar.end();
			GUILibObject.EnableGUIButton2();
		}
		else
		{
			GUILibObject.EnableGUIButton();
		}
		enabled = false;

		currentGem.endCurrentGem(lastPos);

		fakeGemCounter = 0;
	}

	/// <summary>
	/// Tutorial version of endPlayerRound. EnableGUIButton2 runs in every case, and Tutorial is
	/// disabled instead of this component.
	/// </summary>
	public void endPlayerRoundFromTutorial()
	{
		GUILibObject.EnableGUIButton2();
		lab.UnDisplayAttackHint();
		
		activated = false;
		
		if(!isFreeToMoveWithinTime)
		{
			EndNewTimeBar();
			gemAnimationFake1.myR.enabled = false;
			handIconR.enabled = false;
			handClockR.enabled = false;
			StopAllCoroutines();
			for (int i = 0; i < timeBarAnimateEffect.Length; i++)
			{
				timeBarAnimateEffect[i].enabled = false;
			}
			timeBar.end();
		}
		else
		{
			GUILibObject.EnableGUIButton();
		}

		Tutorial.instance.enabled = false;
		currentGem.endCurrentGem(lastPos);
		
		fakeGemCounter = 0;
	}
	
	/// <summary>
	/// Ends the drag and stops the countdown whatever free moving says, releasing the gem through
	/// endCurrentGemWithoutMovingOn. It re-enables no input and disables Tutorial.
	/// </summary>
	public void endPlayerRoundWithoutMovingOn()
	{
		lab.UnDisplayAttackHint();
		
		activated = false;
		
		gemAnimationFake1.myR.enabled = false;
		handIconR.enabled = false;
		handClockR.enabled = false;
		StopAllCoroutines();
		for (int i = 0; i < timeBarAnimateEffect.Length; i++)
		{
			timeBarAnimateEffect[i].enabled = false;
		}
		EndNewTimeBar();
		timeBar.end();
		
		currentGem.endCurrentGemWithoutMovingOn(lastPos);
		
		fakeGemCounter = 0;
		
		Tutorial.instance.enabled = false;
	}
	
	/// <summary>
	/// Polls every 0.05 s until Labyrinth's block counter reaches zero, then ends the round.
	/// </summary>
	public static IEnumerator EnterEndWholeRound()
	{
		while(Labyrinth.blockEndWholeRoundCounter > 0)
		{
			yield return new WaitForSeconds(0.05f);
		}
		
		endWholeRound();
	}
	
	/// <summary>
	/// Closes a full round: updates stats and the random seed, updates statuses, raises the
	/// end-of-round event, saves, clears per-round flags and gem locks, and re-enables input if an
	/// enemy is still alive.
	/// </summary>
	public static void endWholeRound()
	{
        CountActiveSkillAttackNum.Reset();
		
		int[] tmpArray;
		
		{
		    // Replaces both drop queues with new arrays holding the same seven counts, so any
		    // other holder of the old arrays no longer shares them.
		    tmpArray = new int[7];
            System.Array.Copy(mustDropNumOfLv2, tmpArray, 7);
            mustDropNumOfLv2 = tmpArray;
		    tmpArray = new int[7];
            System.Array.Copy(mustDropNumOfLv1, tmpArray, 7);
            mustDropNumOfLv1 = tmpArray;
		}
		
		RestoreGameplay.useNewEnemy = false;
		
		// During the last battle zone, the round's highest attack is kept as the best so far and
		// then reset.
		if(Labyrinth.totalBattleZone == Labyrinth.currentBattleZoneIndex)
		{
			if(RestoreGameplay.maxAttackCurrentRoundDuringBossWave > RestoreGameplay.maxAttackPerRoundDuringBossWave)
			{
				RestoreGameplay.maxAttackPerRoundDuringBossWave = RestoreGameplay.maxAttackCurrentRoundDuringBossWave;
			}
			RestoreGameplay.maxAttackCurrentRoundDuringBossWave = 0f;
		}
		
		if(haveEatenGem)
		{
			RestoreGameplay.eatGemRound++;
			
			// Counts a straight-line move only for combos of 4 or more with no non-straight frame.
			// Example: with 10 swaps, the frames with drag movement must number from 5 to 13.
			if(comboTextDisplayNum >= 4
			   && timeChangedPosThisMoveGem > 4
			   && timeChangedPosThisMoveGem < 1.4*timeGemMovedThisMoveGem// 1.4 = 1/0.7, 0.7 = 70% direction same
			   && numNotMoveGemInStraightLine == 0
			   )
			{
				RestoreGameplay.numOfEqualPointMoveGem++;
				RestoreGameplay.numOfStringLineMoveGem++;
			}
		}

		if(haveMoved || RestoreGameplay.reduceEnemyRound)
		{
			// The seed advances only after a real move or an enemy-round reduction. Otherwise
			// every generator is seeded with the same value as after the previous round.
			RestoreGameplay.randomSeed++;
			RestoreGameplay.moveGemRound++;
		}
		
		RandLib.SetSeedForAll(RestoreGameplay.randomSeed);
		
		PlayerMonsterInstance.notblockReadySkillSound = true;
		
		GUILibObject.DisableGUIButton2();

        Labyrinth.blockEndWholeRoundCounter = 0;
        for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
        {
            // Start offset 0, 6, 12, 18 or 24 (Random.Range with int bounds excludes 5).
            Labyrinth.BattleZoneEnemy[i].randomHurtPosArrayCounter = 0 + Random.Range(0, 5) * 6;
        }

        if (haveMoved || RestoreGameplay.reduceEnemyRound)
		{
            Labyrinth.instance.UpdateStatusDuringEndRound();
            for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
			{
				Labyrinth.BattleZoneEnemy[i].UpdateStatusDuringEndRound();
			}			
		}

		
		isFirstFrameAfterMoveGem = true;
		numNotMoveGemInStraightLine = 0;
		timeChangedPosThisMoveGem = 0;
		timeGemMovedThisMoveGem = 0;
		
		duringPuzzleRound = false;
		
		timeBarCountDownTime = oriTimeBarCountDownTime;
		
		SkillInstance.EndWholeRoundEvent();
		
		RestoreGameplay.SaveGame(false);
		
		for (int i = 0; i < 7; i++)
		{
			haveErasedEachRound[i] = false;
			haveErasedLv2EachRound[i] = false;
		}
		
		numMarkedForRemoval = 0;
		
		haveEatenGem = false;
		comboTextDisplayNum = 0;
		
		
		for(int i=0; i<numOfPuzzleGem; i++)
		{
			puzzleGems[i].addedLvThisRound = false;
			puzzleGems[i].isLockedFromEnableR = false;
		}
		
		// Input and the board come back only if no enemy evolved this update and some enemy has HP
		// above 0. An evolving enemy takes over instead.
		if(!EnemyInstance.haveEvolveThisUpdate)
		{
			for(int i=0; i<Labyrinth.BattleZoneEnemy.Count; i++)
			{
				if(Labyrinth.BattleZoneEnemy[i].mData.mCurrentHP > 0)
				{
					GUILibObject.EnableGUIButton();
					InactivatePuzzle.StartLighten();
					break;
				}
			}
		}
		else
		{
			Labyrinth.BattleZoneEnemy[0].EvolveDuringPuzzleEnd();
		}

		comboTextCounter = 0;
		
		haveMoved = false;
		
		DummyValue.updateDummyValue();
	}
	
	/// <summary>
	/// Runs only while enabled, from buttonDownFunction to endPlayerRound, and reads
	/// Input.touches[0] each frame. It updates the drag statistics, ends the round when the touch
	/// ends or is cancelled, and when the finger reaches another cell it steps there cell by cell
	/// so each crossed cell is swapped in order.
	/// </summary>
	void Update()
	{
		if(numNotMoveGemInStraightLine > 2)//do this first, in case numNotMoveGemInStraightLine is already 2
		{
			
		}
		else if(!isFirstFrameAfterMoveGem)
		{
			Vector3 tmpPos = Input.touches[0].deltaPosition;
			if(tmpPos.x != 0f && tmpPos.y != 0f)
			{
				// A frame that moves on both axes counts as not straight unless |x| is above 10
				// and exceeds |y| by at most 2. Example: delta (12, 11) passes; (5, 1) counts.
				if(! ((Mathf.Abs(tmpPos.x) - Mathf.Abs(tmpPos.y) <= 2f) && Mathf.Abs(tmpPos.x) > 10f)
				  )
				{
					numNotMoveGemInStraightLine++;
				}
			}
		}
		else
		{
			isFirstFrameAfterMoveGem = false;
		}
		
		
		// Counts frames with any drag movement, even after straightness counting has stopped.
		if(Input.touches[0].deltaPosition != Vector2.zero)
		{
			timeChangedPosThisMoveGem++;
		}
		
		if(activated)
		{
			if(Input.touchCount>0)
			{
				if(Input.touches[0].phase == TouchPhase.Ended || Input.touches[0].phase == TouchPhase.Canceled) // if the mouse is up anywhere, not only downing on the gem
				{
					endPlayerRound();
					return;
				}
			}
		}
		
		{
			// Steps along the axis with the larger change, one cell per step. The other axis moves
			// one cell per step until it reaches the target, then stays clamped. Example: from
			// (1,2) to (4,3) gives buttonOverFunction(2,3), buttonOverFunction(3,3), then
			// buttonOverFunctionLast(4,3).
			int lastTouchedGemX = touchedGemX;
			int lastTouchedGemY = touchedGemY;
			
			_GetTouchedGem();
			
			if(lastTouchedGemX != touchedGemX || lastTouchedGemY != touchedGemY)
			{
				int tmpNumX, tmpNumY;
				int tmpInt, tmp2Int;
				
				tmpNumX = touchedGemX - lastTouchedGemX;
				tmpNumY = touchedGemY - lastTouchedGemY;
				
				if(tmpNumX == 0)
				{
					tmpInt = 0;
				}
				else
				{
					tmpInt = tmpNumX > 0 ? tmpNumX : -tmpNumX;
					tmpNumX = tmpNumX / tmpInt;
				}
				
				if(tmpNumY == 0)
				{
					tmp2Int = 0;
				}
				else
				{
					tmp2Int = tmpNumY > 0 ? tmpNumY : -tmpNumY;
					tmpNumY = tmpNumY / tmp2Int;
				}
				

				if(tmpInt >= tmp2Int)
				{
					while(--tmpInt > 0)
					{
						lastTouchedGemX += tmpNumX;
						lastTouchedGemY += tmpNumY;
						
						if(tmpNumY > 0)
						{
							if(lastTouchedGemY > touchedGemY)
							{
								lastTouchedGemY = touchedGemY;
							}
						}
						else if(tmpNumY < 0)
						{
							if(lastTouchedGemY < touchedGemY)
							{
								lastTouchedGemY = touchedGemY;
							}
						}
						
						buttonOverFunction(lastTouchedGemX, lastTouchedGemY);
					}
					
					lastTouchedGemX += tmpNumX;
					lastTouchedGemY += tmpNumY;
					
					if(tmpNumY > 0)
					{
						if(lastTouchedGemY > touchedGemY)
						{
							lastTouchedGemY = touchedGemY;
						}
					}
					else if(tmpNumY < 0)
					{
						if(lastTouchedGemY < touchedGemY)
						{
							lastTouchedGemY = touchedGemY;
						}
					}
					
					buttonOverFunctionLast(lastTouchedGemX, lastTouchedGemY);
				}
				else
				{
					while(--tmp2Int > 0)
					{
						lastTouchedGemX += tmpNumX;
						lastTouchedGemY += tmpNumY;
						
						if(tmpNumX > 0)
						{
							if(lastTouchedGemX > touchedGemX)
							{
								lastTouchedGemX = touchedGemX;
							}
						}
						else if(tmpNumX < 0)
						{
							if(lastTouchedGemX < touchedGemX)
							{
								lastTouchedGemX = touchedGemX;
							}
						}
						
						buttonOverFunction(lastTouchedGemX, lastTouchedGemY);
					}
					
					lastTouchedGemX += tmpNumX;
					lastTouchedGemY += tmpNumY;
					
					if(tmpNumX > 0)
					{
						if(lastTouchedGemX > touchedGemX)
						{
							lastTouchedGemX = touchedGemX;
						}
					}
					else if(tmpNumX < 0)
					{
						if(lastTouchedGemX < touchedGemX)
						{
							lastTouchedGemX = touchedGemX;
						}
					}
					
					buttonOverFunctionLast(lastTouchedGemX, lastTouchedGemY);
				}
			}
		}
	}
	
	/// <summary>
	/// Keeps only the first gem for each distinct lastPos in the current group, so a gem listed
	/// more than once counts once; num is rewritten to the distinct count.
	/// </summary>
	void CheckNumGemAte(ref int num, ref PuzzleGem[] eatenGems)
	{
		int ultimateCounter = 0;
		bool[] checkedStatus = new bool[numOfPuzzleGem];
		for(int i=0;i<num;i++)
		{
			if(!checkedStatus[gemAte[numGemAteCounter*eatGemSeparateValue+i].lastPos])
			{
				checkedStatus[gemAte[numGemAteCounter*eatGemSeparateValue+i].lastPos] = true;
                eatenGems[ultimateCounter] = gemAte[numGemAteCounter*eatGemSeparateValue+i];
                ultimateCounter++;
			}
		}
		
        num = ultimateCounter;
	}
	
	public static List<ChangeDropChanceObject> changeDropChanceObject;
	
	/// <summary>
	/// Applies a drop-chance change in priority order. Every active change is undone, the new one
	/// is inserted, then all are reapplied, so changes to the pool stack in a stable order. The
	/// returned object is the key for DeActivateChangeDropChanceSkill.
	/// </summary>
	public static ChangeDropChanceObject ActivateChangeDropChanceSkill(VoidDelegate activateDelegate, VoidDelegate deactivateDelegate, int priority = 0)
	{
		if(changeDropChanceObject == null)
		{
			changeDropChanceObject = new List<ChangeDropChanceObject>();
		}

		for(int i=0; i<changeDropChanceObject.Count; i++)
		{
			changeDropChanceObject[i].deactivateDelegate();
		}
		ChangeDropChanceObject obj = new ChangeDropChanceObject(activateDelegate, deactivateDelegate, priority);
		//insert by priority
		if(changeDropChanceObject.Count == 0)
		{
			changeDropChanceObject.Add(obj);
		}
		else
		{
			bool haveAdd = false;
            for(int i=0; i<changeDropChanceObject.Count; i++)
            {
                // Inserted before the first entry with lower priority, so the list runs from
                // highest priority and equal priorities keep arrival order. Example: [5, 2] plus 3
                // gives [5, 3, 2].
                if(priority > changeDropChanceObject[i].priority)
                {
				    haveAdd = true;
                    changeDropChanceObject.Insert(i, obj);
                    break;
                }
            }
            if(!haveAdd)
            {
                changeDropChanceObject.Add(obj);
            }
		}

		
		for(int i=0; i<changeDropChanceObject.Count; i++)
		{
			changeDropChanceObject[i].activateDelegate();
		}
		
		return obj;
	}
	
	/// <summary>
	/// Undoes every change in reverse order, removes the given one, and reapplies the rest. The
	/// list must already exist, created by an earlier activation.
	/// </summary>
	public static void DeActivateChangeDropChanceSkill(ChangeDropChanceObject changeDropChanceObject_in)
	{
		for(int i=changeDropChanceObject.Count-1; i>=0; i--)
		{
			changeDropChanceObject[i].deactivateDelegate();
		}
		
		changeDropChanceObject.Remove(changeDropChanceObject_in);
		
		for(int i=0; i<changeDropChanceObject.Count; i++)
		{
			changeDropChanceObject[i].activateDelegate();
		}
	}
	
	/// <summary>
	/// Raises one element's share by a percentage by repeating the pool and appending copies of the
	/// element. An element missing from the pool is left alone. Example, if MathLib.GCD is the
	/// greatest common divisor, pool 1..6 with 50 percent on 1: repeatTimes 100 / GCD(50, 100) = 2
	/// and extraCount 1, giving 13 entries, three of them 1. So 1 weighs 1.5 times any other
	/// element. At 150 percent, two more copies are added, making 5 in 15.
	/// </summary>
	public static void AddDropChanceToElement(int _percentChanceAdded, int element)
	{
		int percentRemainder = _percentChanceAdded % 100;
		int wholeTimes = _percentChanceAdded / 100;
		int elementCount = 0;
		for (int k = 0; k < canOnlyHaveThisElement.Length; k++)
		{
			if (canOnlyHaveThisElement[k] == element)
			{
				elementCount++;
			}
		}
		if (elementCount == 0)
		{
			return;
		}
		
		int repeatTimes = 1;
		if (percentRemainder != 0)
		{
			repeatTimes = 100 / MathLib.GCD(elementCount * percentRemainder, 100);
			if (repeatTimes <= 0)
			{
				repeatTimes = 1;
			}
		}
		
		int extraCount = elementCount * repeatTimes * percentRemainder / 100;
		int[] newElements = new int[canOnlyHaveThisElement.Length * repeatTimes + extraCount + elementCount * repeatTimes * wholeTimes];
		int counter = 0;
		for (int k = 0; k < repeatTimes; k++)
		{
			for (int m = 0; m < canOnlyHaveThisElement.Length; m++)
			{
				newElements[counter++] = canOnlyHaveThisElement[m];
			}
		}
		for (int k = 0; k < extraCount; k++)
		{
			newElements[counter++] = element;
		}
		while (counter < newElements.Length)
		{
			newElements[counter++] = element;
		}
		canOnlyHaveThisElement = newElements;
	}
	
	/// <summary>
	/// Invisible button on GUI layer 10 with no callbacks. Its renderer is removed and its object
	/// returned, so the caller owns it.
	/// </summary>
	public static GameObject CreateBlockSmallerWorldAreaCollider()
	{
		GUILibObject.currentGUILayer = 10;
		GUILib.addButton(-0.05f, -0.05f, 1.1f, puzzlePartStartY + 0.05f - 0.5f*GUILibObject.widthToHeight, null, null, null, null);
		Object.Destroy(GUILibObject.tmpGO.renderer);
		return GUILibObject.tmpGO;
	}
	
	/// <summary>
	/// Sets the row count and allocates fresh, empty arrays for that size. Earlier contents are
	/// dropped, so callers must refill puzzleGems and PuzzleGem.positions.
	/// </summary>
	private static void ChangePuzzleSize(int additionalLineNum)
	{
		vertLineCount = 5 + additionalLineNum;
		numOfPuzzleGem = vertLineCount * 6;
		puzzleGems = new PuzzleGem[numOfPuzzleGem];
		tmpPuzzleGems = new PuzzleGem[numOfPuzzleGem];
		toLv2Element = new int[numOfPuzzleGem];
		PuzzleGem.positions = new Vector3[numOfPuzzleGem];
		MovePuzzleGem.gem = new Transform[numOfPuzzleGem];
		MovePuzzleGem.targetPos = new Vector3[numOfPuzzleGem];
		MovePuzzleGem.halfDistance = new float[numOfPuzzleGem];
		MovePuzzleGem.velocityLastFrame = new float[numOfPuzzleGem];
		MovePuzzleGem.travelledDistance = new float[numOfPuzzleGem];
		MovePuzzleGem.timePassed = new float[numOfPuzzleGem];
	}
	
	/// <summary>
	/// Same as ChangePuzzleSize for the standard 5 rows and 30 gems.
	/// </summary>
	private static void OriPuzzleSize()
	{
		vertLineCount = 5;
		numOfPuzzleGem = 30;
		puzzleGems = new PuzzleGem[numOfPuzzleGem];
		tmpPuzzleGems = new PuzzleGem[numOfPuzzleGem];
		toLv2Element = new int[numOfPuzzleGem];
		PuzzleGem.positions = new Vector3[numOfPuzzleGem];
		MovePuzzleGem.gem = new Transform[numOfPuzzleGem];
		MovePuzzleGem.targetPos = new Vector3[numOfPuzzleGem];
		MovePuzzleGem.halfDistance = new float[numOfPuzzleGem];
		MovePuzzleGem.velocityLastFrame = new float[numOfPuzzleGem];
		MovePuzzleGem.travelledDistance = new float[numOfPuzzleGem];
		MovePuzzleGem.timePassed = new float[numOfPuzzleGem];
	}

	/// <summary>
	/// Switches play to the bottom five rows. The hit area shrinks to the board's top edge down to
	/// the screen bottom, and gems 0..17 are hidden. The full arrays are saved, and gems 18..47
	/// with their positions become the new 0..29, with pos and lastPos renumbered to match.
	/// </summary>
	public static void HideExtraGem()
	{
		puzzleStartDetectButtonMesh.vertices = new Vector3[]{new Vector3(0f, -GUILibObject.height, 0),new Vector3(0f, -puzzlePartStartY*GUILibObject.height, 0f),new Vector3(GUILibObject.width, -puzzlePartStartY*GUILibObject.height, 0f),new Vector3(GUILibObject.width, -GUILibObject.height, 0)};
		puzzleStartDetectButtonMesh.RecalculateBounds();
		// Removes the old collider at once so a new BoxCollider is added for the changed mesh.
		DestroyImmediate(puzzleStartDetectButtonGO.collider);
		puzzleStartDetectButtonGO.AddComponent<BoxCollider>();
		
		for (int i = 0; i < 18; i++)
		{
			puzzleGems[i].myR.enabled = false;
		}
		allPuzzleGems = puzzleGems;
		allPuzzleGemsPos = PuzzleGem.positions;
		
		PuzzleGem[] tmpPuzzleGems = new PuzzleGem[30];
		Vector3[] tmpVector3 = new Vector3[30];
		
		for(int i=0;i<30;i++)
		{
			tmpPuzzleGems[i] = puzzleGems[i+18];
			tmpVector3[i] = PuzzleGem.positions[i+18];
		}
		
		OriPuzzleSize();
		puzzleGems = tmpPuzzleGems;
		PuzzleGem.positions = tmpVector3;
		
		PuzzleGem.highestY = PuzzleGem.positions[0].y;
		
		for(int i=0;i<30;i++)
		{
			puzzleGems[i].pos = i;
			puzzleGems[i].lastPos = i;
		}
	}
	
	/// <summary>
	/// Inverse of HideExtraGem. The hit area's top rises by three cell heights (3 / 6 of the
	/// width), and the saved 48-gem arrays return. The 30 gems in play go back to slots 18..47 in
	/// their current order, and all 48 are renumbered and shown.
	/// </summary>
	public static void DisplayExtraGem()
	{
		int addLineNum = 3;
		
		puzzleStartDetectButtonMesh.vertices = new Vector3[]{new Vector3(0f, -GUILibObject.height, 0),new Vector3(0f, -puzzlePartStartY*GUILibObject.height+(float)addLineNum/(float)6*GUILibObject.width, 0f),new Vector3(GUILibObject.width, -puzzlePartStartY*GUILibObject.height+(float)addLineNum/(float)6*GUILibObject.width, 0f),new Vector3(GUILibObject.width, -GUILibObject.height, 0)};
		puzzleStartDetectButtonMesh.RecalculateBounds();
		DestroyImmediate(puzzleStartDetectButtonGO.collider);
		puzzleStartDetectButtonGO.AddComponent<BoxCollider>();
		
		PuzzleGem[] tmpPuzzleGems = puzzleGems;
		ChangePuzzleSize(addLineNum);
		
		puzzleGems = allPuzzleGems;
		PuzzleGem.positions = allPuzzleGemsPos;
		
		
		
		for(int i=0;i<30;i++)
		{
			puzzleGems[i+18] = tmpPuzzleGems[i];
		}
		
		
		for (int i = 0; i < 48; i++)
		{
			puzzleGems[i].pos = i;
			puzzleGems[i].lastPos = i;

			puzzleGems[i].myR.enabled = true;
		}
		PuzzleGem.highestY = PuzzleGem.positions[0].y;
	}
	
	private void _InitComboText()
	{
		comboTextAni = TextAni1.instanse;
	}
	
	/// <summary>
	/// Records a new best combo before showing the number.
	/// </summary>
	private static void _DisplayCombo(int num)
	{
		if (num > RestoreGameplay.maxCombo)
		{
			RestoreGameplay.maxCombo = num;
		}
		comboTextAni.Change(num.ToString());
		comboTextAni.enableRenderer();
	}
	
	/// <summary>
	/// Turns every gem of fromElement into toElement, optionally at level 2. i and j are shared
	/// static fields, not locals: i walks down from numOfPuzzleGem - 1 while j counts 30 gems. Each
	/// changed gem is hidden for 0.5 s under its change animation, and input is disabled and then
	/// re-enabled after 0.6 s.
	/// </summary>
	public static void SkillChangeElement(int fromElement, int toElement, bool changeToLv2 = false)
	{
		i = numOfPuzzleGem - 1;
		for (j = 0; j < 30; j++)
		{
			if (puzzleGems[i].element == fromElement)
			{
				AddSkillChangeElementAnimation(puzzleGems[i], toElement, changeToLv2 || puzzleGems[i].lv == 2 ? 2 : 1);
				if (changeToLv2)
				{
					puzzleGems[i].lv = 2;
				}
				puzzleGems[i].changeElement(toElement);
				puzzleGems[i].renderer.enabled = false;
				CoroutineControl.instance.StartCoroutine(instance.EndToRender(puzzleGems[i].renderer));
			}
			i--;
		}
		GUILibObject.DisableGUIButton();
		CoroutineControl.instance.StartCoroutine(GUILibObject.EnableGUIButton(0.6f));
	}
	
	/// <summary>
	/// Same change for listed gem indices; arrayCounter -1 means the whole array.
	/// </summary>
	public static void SkillChangeElement(int[] puzzleGemIndex, int toElement, bool changeToLv2 = false, int arrayCounter = -1)
	{
		if (arrayCounter == -1)
		{
			arrayCounter = puzzleGemIndex.Length;
		}
		for (i = 0; i < arrayCounter; i++)
		{
			AddSkillChangeElementAnimation(puzzleGems[puzzleGemIndex[i]], toElement, changeToLv2 || puzzleGems[puzzleGemIndex[i]].lv == 2 ? 2 : 1);
			if (changeToLv2)
			{
				puzzleGems[puzzleGemIndex[i]].lv = 2;
			}
			puzzleGems[puzzleGemIndex[i]].changeElement(toElement);
			puzzleGems[puzzleGemIndex[i]].renderer.enabled = false;
			CoroutineControl.instance.StartCoroutine(instance.EndToRender(puzzleGems[puzzleGemIndex[i]].renderer));
		}
		GUILibObject.DisableGUIButton();
		CoroutineControl.instance.StartCoroutine(GUILibObject.EnableGUIButton(0.6f));
	}
	
	/// <summary>
	/// Turns either of two elements into toElement, keeping each gem's level.
	/// </summary>
	public static void SkillChangeElement(int fromElement, int from2Element, int toElement)
	{
		for (i = 0; i < 30; i++)
		{
			if (puzzleGems[i].element == fromElement || puzzleGems[i].element == from2Element)
			{
				AddSkillChangeElementAnimation(puzzleGems[i], toElement, puzzleGems[i].lv);
				puzzleGems[i].changeElement(toElement);
				puzzleGems[i].renderer.enabled = false;
				CoroutineControl.instance.StartCoroutine(instance.EndToRender(puzzleGems[i].renderer));
			}
		}
		GUILibObject.DisableGUIButton();
		CoroutineControl.instance.StartCoroutine(GUILibObject.EnableGUIButton(0.6f));
	}
	
	/// <summary>
	/// Plays the level-up animation on gem i if it is a level-2 gem of fromElement, hiding its
	/// renderer for 0.5 s. The gem's data is not changed here.
	/// </summary>
	public static void SkillChangeLevel(int fromElement, int i)
	{
		if (puzzleGems[i].element == fromElement && puzzleGems[i].lv == 2)
		{
			AddSkillChangeElementAnimationForLevel(puzzleGems[i]);
			puzzleGems[i].renderer.enabled = false;
			CoroutineControl.instance.StartCoroutine(instance.EndToRender(puzzleGems[i].renderer));
		}
	}
	
	/// <summary>
	/// Started on CoroutineControl through Puzzle.instance, since the static callers have no
	/// component of their own to run it.
	/// </summary>
	private IEnumerator EndToRender(Renderer item_R)
	{
		yield return new WaitForSeconds(0.5f);
		item_R.enabled = true;
	}
	
	private static void AddSkillChangeElementAnimation(PuzzleGem puzzleGem)
	{
		GUILibObject.currentGUILayer = 3;
		tmpT = GUILib.addPicRelateToWidth(0f, 0f, 1/(float)horiLineCount, MaterialLib.puzzleMat, puzzleGem.lv == 1 ? MaterialLib.lv1GemUV[puzzleGem.element] : MaterialLib.lv2GemUV[puzzleGem.element]);
		tmpT.position = new Vector3(puzzleGem.myT.position.x, puzzleGem.myT.position.y, tmpT.position.z);
		tmpT.gameObject.AddComponent<Animate_ChangeElementAnimation>().Init(puzzleGem.element);
	}
	
	/// <summary>
	/// Two animated pictures at the gem: the new look, and the old look one unit lower on z with
	/// Init's second argument true.
	/// </summary>
	private static void AddSkillChangeElementAnimation(PuzzleGem puzzleGem, int nextElement, int targetLv)
	{
		GUILibObject.currentGUILayer = 3;
		tmpT = GUILib.addPicRelateToWidth(0f, 0f, 1/(float)horiLineCount, MaterialLib.puzzleMat, targetLv == 1 ? MaterialLib.lv1GemUV[nextElement] : MaterialLib.lv2GemUV[nextElement]);
		tmpT.position = new Vector3(puzzleGem.myT.position.x, puzzleGem.myT.position.y, tmpT.position.z);
		tmpT.gameObject.AddComponent<Animate_ChangeElementAnimation>().Init(nextElement);
		
		Transform oldGemT = GUILib.addPicRelateToWidth(0f, 0f, 1/(float)horiLineCount, MaterialLib.puzzleMat, puzzleGem.lv == 1 ? MaterialLib.lv1GemUV[puzzleGem.element] : MaterialLib.lv2GemUV[puzzleGem.element]);
		oldGemT.position = new Vector3(puzzleGem.myT.position.x, puzzleGem.myT.position.y, tmpT.position.z - 1f);
		oldGemT.gameObject.AddComponent<Animate_ChangeElementAnimation>().Init(puzzleGem.element, true);
	}
	
	private static void AddSkillChangeElementAnimationForLevel(PuzzleGem puzzleGem)
	{
		GUILibObject.currentGUILayer = 3;
		tmpT = GUILib.addPicRelateToWidth(0f, 0f, 1/(float)horiLineCount, MaterialLib.puzzleMat, MaterialLib.lv2GemUV[puzzleGem.element]);
		tmpT.position = new Vector3(puzzleGem.myT.position.x, puzzleGem.myT.position.y, tmpT.position.z);
		tmpT.gameObject.AddComponent<Animate_ChangeElementAnimation>().Init(puzzleGem.element);
		
		Transform oldGemT = GUILib.addPicRelateToWidth(0f, 0f, 1/(float)horiLineCount, MaterialLib.puzzleMat, MaterialLib.lv1GemUV[puzzleGem.element]);
		oldGemT.position = new Vector3(puzzleGem.myT.position.x, puzzleGem.myT.position.y, tmpT.position.z - 1f);
		oldGemT.gameObject.AddComponent<Animate_ChangeElementAnimation>().Init(puzzleGem.element, true);
	}
	
	public static IEnumerator Battle(int currentBattleZoneIndex, int totalBattleZone)
	{
		yield return new WaitForSeconds(0.2f);
	}
	
	public static IEnumerator Lost()
	{
		yield return new WaitForSeconds(0.5f);
		Instantiate(Resources.Load("LostEffect"), new Vector3(1.9f, -3.8f, -53f), Quaternion.identity);
	}
	
	public void GameOver()
	{
		CoroutineControl.instance.StartCoroutine(GameOver2());
	}
	
	/// <summary>
	/// Waits until the game-over block counter is zero, stops Update, drops the first 30 gems with
	/// random delays, and asks for a retry after 3 s.
	/// </summary>
	private IEnumerator GameOver2()
	{
		while (blockGameOverAniCounter > 0)
		{
			yield return new WaitForSeconds(0.05f);
		}
		enabled = false;
		for (int i = 0; i < 30; i++)
		{
			StartCoroutine(StartFallDown(i));
		}
		StartCoroutine(AskRetry());
	}
	
	public IEnumerator AskRetry()
	{
		yield return new WaitForSeconds(3f);
		RestoreGameplay.EnableMenu();
		lab.AskRetry();
	}
	
	/// <summary>
	/// Faster drop of the first 30 gems, used without the retry prompt.
	/// </summary>
	public void DropPuzzlePieces(bool fastDrop = true)
	{
		for (int i = 0; i < 30; i++)
		{
			StartCoroutine(StartFallDownFast(i));
		}
	}
	
	/// <summary>
	/// Waits a random 0 to 0.2 s, then adds one-shot move and rotation animations to the gem.
	/// </summary>
	public IEnumerator StartFallDown(int index)
	{
		yield return new WaitForSeconds(Random.value * 0.2f);
		puzzleGems[index].myGO.AddComponent<AnimateOnce_Transform>().Init(new Vector3(0f, -8f, 0f), 1f, AniEndAction.destroyScript, null);
		puzzleGems[index].myGO.AddComponent<AnimateOnce_Rotation>().Init(new Vector3(Random.value * 500f, Random.value * 500f, Random.value * 500f), 0.4f, AniEndAction.destroyScript, null);
	}
	
	private IEnumerator StartFallDownFast(int index)
	{
		yield return new WaitForSeconds(Random.value * 0.1f);
		puzzleGems[index].myGO.AddComponent<AnimateOnce_Transform>().Init(new Vector3(0f, -25f, 0f), 0.5f, AniEndAction.destroyScript, null);
		puzzleGems[index].myGO.AddComponent<AnimateOnce_Rotation>().Init(new Vector3(Random.value * 1000f, Random.value * 1000f, Random.value * 1000f), 0.2f, AniEndAction.destroyScript, null);
	}
	
	/// <summary>
	/// After the delay, resets each gem's transform, gives it a random element and fades it in.
	/// Gems not at their slot are queued for MovePuzzleGem, which is enabled with
	/// checkDetectWhenFinish off.
	/// </summary>
	private IEnumerator ReInitElementAfterDelay(float time)
	{
		yield return new WaitForSeconds(time);
		for (int i = 0; i < 30; i++)
		{
			puzzleGems[i].myT.position = PuzzleGem.positions[i];
			puzzleGems[i].myT.rotation = Quaternion.identity;
			puzzleGems[i].renderer.enabled = false;
			puzzleGems[i].changeRandomElement();
			puzzleGems[i].myGO.AddComponent<AnimateOnce_Alpha>().init(1f, 0.5f, AniEndAction.destroyScript, null);
		}
		for (int i = 0; i < 30; i++)
		{
			if (puzzleGems[i].myT.position != PuzzleGem.positions[i])
			{
				MovePuzzleGem.gem[MovePuzzleGem.posCounter] = puzzleGems[i].myT;
				MovePuzzleGem.targetPos[MovePuzzleGem.posCounter] = PuzzleGem.positions[i];
				MovePuzzleGem.posCounter++;
			}
		}
		MovePuzzleGem.checkDetectWhenFinish = false;
		MovePuzzleGem.acceleration *= 1f;
		movePuzzleGem.enabled = true;
	}
	
	/// <summary>
	/// Each pass draws a new element array from the board as it stands and applies only entry i.
	/// Gems before i have already changed, so entry i is checked against their new elements.
	/// </summary>
	public void ReInitElement2()
	{
		for (int i = 0; i < 30; i++)
		{
			int[] newElements = RandomiseAllElementsWithoutChange();
			puzzleGems[i].renderer.enabled = false;
			AddSkillChangeElementAnimation(puzzleGems[i], newElements[i], puzzleGems[i].lv);
			puzzleGems[i].changeElement(newElements[i]);
			CoroutineControl.instance.StartCoroutine(instance.EndToRender(puzzleGems[i].renderer));
		}
	}
	
	/// <summary>
	/// Same column collapse as detect, fixed at 5 rows and 30 gems. Here gems are placed at their
	/// start positions at once, queued for movement and unmarked; their elements are not changed.
	/// </summary>
	public static void MoveGemDown()
	{
		int[] numOfGemMarkedForRemovalEveryLine = new int[horiLineCount];
		for (i = 0; i < horiLineCount; i++)
		{
			for (j = 4; j >= 0; j--)
			{
				if (puzzleGems[j*horiLineCount+i].markedForRemoval)
				{
					numOfGemMarkedForRemovalEveryLine[i]++;
				}
			}
		}
		
		tmpInt = 0;
		tmp2Int = 0;
		for (i = 0; i < horiLineCount; i++)
		{
			for (j = 4; j >= 0; j--)
			{
				if (puzzleGems[j*horiLineCount+i].markedForRemoval)
				{
					tmpInt++;
					tmpVector3 = PuzzleGem.positions[puzzleGems[j*horiLineCount+i].pos];
					puzzleGems[j*horiLineCount+i].oriPos = new Vector3(tmpVector3.x, PuzzleGem.highestY + PuzzleGem.yDifferenceBetweenElement * tmpInt, tmpVector3.z);
					puzzleGems[j*horiLineCount+i].pos = i + (numOfGemMarkedForRemovalEveryLine[i] - tmpInt) * horiLineCount;
				}
				else
				{
					puzzleGems[j*horiLineCount+i].oriPos = puzzleGems[j*horiLineCount+i].myT.position;
					tmp2Int++;
					puzzleGems[j*horiLineCount+i].pos = i + (5 - tmp2Int) * horiLineCount;
				}
				if (j == 0)
				{
					tmp2Int = 0;
					tmpInt = 0;
				}
			}
		}
		for (i = 0; i < 30; i++)
		{
			tmpPuzzleGems[puzzleGems[i].pos] = puzzleGems[i];
		}
		for (i = 0; i < 30; i++)
		{
			puzzleGems[i] = tmpPuzzleGems[i];
		}
		for (i = 0; i < 30; i++)
		{
			puzzleGems[i].myT.position = puzzleGems[i].oriPos;
		}
		for (i = 0; i < 30; i++)
		{
			if (puzzleGems[i].myT.position != PuzzleGem.positions[i])
			{
				MovePuzzleGem.gem[MovePuzzleGem.posCounter] = puzzleGems[i].myT;
				MovePuzzleGem.targetPos[MovePuzzleGem.posCounter] = PuzzleGem.positions[i];
				MovePuzzleGem.posCounter++;
			}
			if (puzzleGems[i].markedForRemoval)
			{
				puzzleGems[i].markedForRemoval = false;
			}
		}
		movePuzzleGem.enabled = true;
	}
	
	/// <summary>
	/// Builds the border model for a 6-by-5 board: 30 gems, 71 borders and 42 lattice points.
	/// </summary>
	public static void InitGetBorderObject()
	{
		gemWithBorder = new GemWithBorder[30];
		gemBorder = new GemBorder[71];
		gemBorderPoint = new GemBorderPoint[42];
		for (int k = 0; k < gemBorder.Length; k++)
		{
			gemBorder[k] = new GemBorder(k);
		}
		
		// One entry per lattice point, seven points per grid line, listing the border ids that
		// meet there: two at corners, three on edges, four inside.
		int[][] bordersOfPoint = new int[][]
		{
			new int[]{0, 36}, new int[]{0, 1, 37}, new int[]{1, 2, 38}, new int[]{2, 3, 39}, new int[]{3, 4, 40}, new int[]{4, 5, 41}, new int[]{5, 42},
			new int[]{36, 6, 43}, new int[]{37, 6, 7, 44}, new int[]{38, 7, 8, 45}, new int[]{39, 8, 9, 46}, new int[]{40, 9, 10, 47}, new int[]{41, 10, 11, 48}, new int[]{42, 11, 49},
			new int[]{43, 12, 50}, new int[]{44, 12, 13, 51}, new int[]{45, 13, 14, 52}, new int[]{46, 14, 15, 53}, new int[]{47, 15, 16, 54}, new int[]{48, 16, 17, 55}, new int[]{49, 17, 56},
			new int[]{50, 18, 57}, new int[]{51, 18, 19, 58}, new int[]{52, 19, 20, 59}, new int[]{53, 20, 21, 60}, new int[]{54, 21, 22, 61}, new int[]{55, 22, 23, 62}, new int[]{56, 23, 63},
			new int[]{57, 24, 64}, new int[]{58, 24, 25, 65}, new int[]{59, 25, 26, 66}, new int[]{60, 26, 27, 67}, new int[]{61, 27, 28, 68}, new int[]{62, 28, 29, 69}, new int[]{63, 29, 70},
			new int[]{64, 30}, new int[]{65, 30, 31}, new int[]{66, 31, 32}, new int[]{67, 32, 33}, new int[]{68, 33, 34}, new int[]{69, 34, 35}, new int[]{70, 35}
		};
		for (int k = 0; k < bordersOfPoint.Length; k++)
		{
			gemBorderPoint[k] = new GemBorderPoint(k, bordersOfPoint[k]);
		}
		
		for (int k = 0; k < gemWithBorder.Length; k++)
		{
			gemWithBorder[k] = new GemWithBorder(k);
		}
	}
	
	/// <summary>
	/// Outline of a set of gem cells. Every cell contributes four borders, and a border id found
	/// twice is shared by two cells, so both copies are dropped. The remaining borders are chained
	/// into points by RearrangeBorder. The set must be non-empty.
	/// </summary>
	public static Vector3[] GetborderPoint(int[] gemPos)
	{
		GemBorder[] borders = new GemBorder[gemPos.Length * 4];
		int counter = 0;
		for (int k = 0; k < gemPos.Length; k++)
		{
			borders[counter++] = gemWithBorder[gemPos[k]].topBorder;
			borders[counter++] = gemWithBorder[gemPos[k]].bottomBorder;
			borders[counter++] = gemWithBorder[gemPos[k]].leftBorder;
			borders[counter++] = gemWithBorder[gemPos[k]].rightBorder;
		}
		
		// borders shared by two gems are inside the area
		for (int k = 0; k < borders.Length; k++)
		{
			for (int m = k + 1; m < borders.Length; m++)
			{
				if (borders[k] != null && borders[m] != null && borders[k].id == borders[m].id)
				{
					borders[k] = null;
					borders[m] = null;
				}
			}
		}
		borders = ArrayLib.RemoveNull<GemBorder>(borders);
		return RearrangeBorder(borders);
	}
	
	/// <summary>
	/// Walks from border[0] to a neighbouring border at each step, never back to the one before,
	/// and records the joint point each time. The joint between border[0] and its other neighbour
	/// goes first, and it is repeated at the end so the polyline closes.
	/// </summary>
	private static Vector3[] RearrangeBorder(GemBorder[] border)
	{
		GemBorderPoint point = null;
		Vector3[] points = new Vector3[border.Length + 1];
		GemBorder[] orderedBorder = new GemBorder[border.Length];
		orderedBorder[0] = border[0];
		for (int k = 1; k < border.Length; k++)
		{
			if (k == 1)
			{
				orderedBorder[k] = orderedBorder[k - 1].GetNeighbour(border, ref point);
			}
			else
			{
				orderedBorder[k] = orderedBorder[k - 1].GetNeighbourExcept(border, orderedBorder[k - 2], ref point);
			}
			points[k] = point.worldPos;
		}
		orderedBorder[0].GetNeighbourExcept(border, orderedBorder[1], ref point);
		points[0] = point.worldPos;
		points[points.Length - 1] = points[0];
		return points;
	}
	
	/// <summary>
	/// Resets the drop pool from the stage's stone type. A type not listed leaves the current pool
	/// unchanged.
	/// </summary>
	public static void GetCanOnlyDropElement()
	{
		switch (Game.runtimeData.currentStage.stoneType)
		{
		case Element.Type.ALL:
			canOnlyHaveThisElement = new int[]{1,2,3,4,5,6};
			break;
		case Element.Type.NO_HEART:
			canOnlyHaveThisElement = new int[]{1,2,3,4,5};
			break;
		case Element.Type.NO_HEART_WATER:
			canOnlyHaveThisElement = new int[]{1,4,5,6};
			break;
		case Element.Type.NO_HEART_FIRE:
			canOnlyHaveThisElement = new int[]{2,4,5,6};
			break;
		case Element.Type.NO_HEART_WOOD:
			canOnlyHaveThisElement = new int[]{3,4,5,6};
			break;
		case Element.Type.NO_FIRE:
			canOnlyHaveThisElement = new int[]{1,2,3,5,6};
			break;
		case Element.Type.NO_WOOD:
			canOnlyHaveThisElement = new int[]{1,2,3,4,6};
			break;
		case Element.Type.NO_FIRE_WOOD:
			canOnlyHaveThisElement = new int[]{1,2,3,6};
			break;
		case Element.Type.NO_WATER:
			canOnlyHaveThisElement = new int[]{2,3,4,5,6};
			break;
		case Element.Type.NO_WATER_WOOD:
			canOnlyHaveThisElement = new int[]{1,3,4,5,6};
			break;
		case Element.Type.NO_WATER_FIRE:
			canOnlyHaveThisElement = new int[]{1,2,4,5,6};
			break;
		}
	}
	
	/// <summary>
	/// Rerolls every element of the 30 gems at level 1, with the same no-three-in-a-row rule as
	/// MyStart. It resets the pool first, which drops any weighting added by
	/// AddDropChanceToElement.
	/// </summary>
	public void RandomiseAllElements()
	{
		GetCanOnlyDropElement();
		
		puzzleGemsCounter = 0;
		{
			bool havePuzzleGemOnLeftUpW, havePuzzleGemOnLeftW;
            for (int i = 0; i < 5; i++) // y
            {
                for (int j = 0; j < 6; j++) // x
                {
                    havePuzzleGemOnLeftW = false;
                    havePuzzleGemOnLeftUpW = false;
                    if (j > 1)
                    {
                        if (puzzleGems[puzzleGemsCounter - 1].element ==
                            puzzleGems[puzzleGemsCounter - 2].element)
                        {
                            havePuzzleGemOnLeftW = true;
                        }
                    }
                    if (i > 1)
                    {
                        if (puzzleGems[puzzleGemsCounter - 6].element ==
                            puzzleGems[puzzleGemsCounter - 12].element)
                        {
                            havePuzzleGemOnLeftUpW = true;
                        }
                    }
                    if (havePuzzleGemOnLeftW && havePuzzleGemOnLeftUpW)
                    {
                        tmpInt = randomElementExcept(puzzleGems[puzzleGemsCounter - 1].element,
                                                   puzzleGems[puzzleGemsCounter - 6].element);
                    }
                    else if (havePuzzleGemOnLeftW)
                    {
                        tmpInt = randomElementExcept(puzzleGems[puzzleGemsCounter - 1].element);
                    }
                    else if (havePuzzleGemOnLeftUpW)
                    {
                        tmpInt = randomElementExcept(puzzleGems[puzzleGemsCounter - 6].element);
                    }
                    else
                    {
                        tmpInt = randomElement();
                    }
                    
                    puzzleGems[puzzleGemsCounter].lv = 1;
                    puzzleGems[puzzleGemsCounter].changeElement(tmpInt);
                    puzzleGemsCounter++;
                }
            }
		}
	}
	
	/// <summary>
	/// Returns 30 new elements without changing gems. The look-back reads the board's current
	/// elements, not earlier entries of the returned array.
	/// </summary>
	public int[] RandomiseAllElementsWithoutChange()
	{
		int offSet = 6;
		int[] returnValue = new int[30];
		puzzleGemsCounter = 0;
		{
			bool havePuzzleGemOnLeftUpW, havePuzzleGemOnLeftW;
			for (int i = 0; i < 5; i++) // y
			{
				for (int j = 0; j < horiLineCount; j++) // x
				{
					havePuzzleGemOnLeftW = false;
					havePuzzleGemOnLeftUpW = false;
					if (j > 1)
					{
						if (puzzleGems[puzzleGemsCounter-1].element == puzzleGems[puzzleGemsCounter-2].element)
						{
							havePuzzleGemOnLeftW = true;
						}
					}
					if (i > 1)
					{
						if (puzzleGems[puzzleGemsCounter-offSet].element == puzzleGems[puzzleGemsCounter-offSet-offSet].element)
						{
							havePuzzleGemOnLeftUpW = true;
						}
					}
					if (havePuzzleGemOnLeftW && havePuzzleGemOnLeftUpW)
					{
						tmpInt = randomElementExcept(puzzleGems[puzzleGemsCounter-1].element, puzzleGems[puzzleGemsCounter-offSet].element);
					}
					else if (havePuzzleGemOnLeftW)
					{
						tmpInt = randomElementExcept(puzzleGems[puzzleGemsCounter-1].element);
					}
					else if (havePuzzleGemOnLeftUpW)
					{
						tmpInt = randomElementExcept(puzzleGems[puzzleGemsCounter-offSet].element);
					}
					else
					{
						tmpInt = randomElement();
					}
					
					returnValue[puzzleGemsCounter] = tmpInt;
					
					puzzleGemsCounter++;
				}
			}
		}
		return returnValue;
	}

	/// <summary>
	/// Removes the game-over text and snaps the 30 gems back to their slots, upright.
	/// </summary>
	public static void ResetPuzzleImmediate()
	{
		Destroy(gameOverTextGO);
		for (int i = 0; i < 30; i++)
		{
			puzzleGems[i].myT.position = PuzzleGem.positions[i];
			puzzleGems[i].myT.rotation = Quaternion.identity;
		}
	} 
	
	/// <summary>
	/// Compares the first gem of each group for the element, then checks every pair for orthogonal
	/// adjacency.
	/// </summary>
	private static bool _haveNextToAndSameElement(int group1, int group2)
	{
		if(gemAte[group1*eatGemSeparateValue].element != gemAte[group2*eatGemSeparateValue].element)
		{
			return false;
		}
		for(int c=0; c<numGemAte[group1]; c++)
		{
			for(int d=0; d<numGemAte[group2]; d++)
			{
				if(_IsNextTo(gemAte[group1*eatGemSeparateValue+c].pos, gemAte[group2*eatGemSeparateValue+d].pos))
				{
					return true;
				}
				
			}
		}
		return false;
	}
	 
	/// <summary>
	/// Orthogonal neighbours on the six-column grid. Example: positions 5 and 6 are columns 5 and 0
	/// of different rows, so not adjacent.
	/// </summary>
	public static bool _IsNextTo(int pos1, int pos2)
	{
		int x1 = pos1%6;
		int y1 = pos1/6;
		int x2 = pos2%6;
		int y2 = pos2/6;
		if((x1 == x2-1 || x1 == x2+1) && y1 == y2)
		{
			return true;
		}
		else if((y1 == y2-1 || y1 == y2+1) && x1 == x2)
		{
			return true;
		}
            
		return false;
	}
	
	/// <summary>
	/// Appends group2 to group1 and marks it absorbed, unless group2 has already been absorbed.
	/// </summary>
	private static void _CombineComboBlock(int group1, int group2)
	{
        if (numGemAteMovedToGroup[group2] != -1)
            return;
        for (int c = 0; c < numGemAte[group2]; c++)
        {
            gemAte[group1 * eatGemSeparateValue + numGemAte[group1]++] = gemAte[group2 * eatGemSeparateValue + c];
        }
        movedDuringCheckNextTo[group2] = true;
        numGemAteMovedToGroup[group2] = group1;
	}
	
	/// <summary>
	/// Hides the gems and shows faded, shrunken pictures of them, including the hidden look where
	/// isHided is set. The pictures grow in diagonal by diagonal, and then the real gems return.
	/// Zero-second waits each let at least one frame pass before the next step.
	/// </summary>
	public static IEnumerator AniAppear(bool enableButton = false, VoidDelegate functionCalledWhenFinish = null)
	{
		for (int i = 0; i < 30; i++)
		{
			puzzleGems[i].myR.enabled = false;
		}
		
		GUILibObject.DisableGUIButton();
		yield return new WaitForSeconds(0);
		yield return new WaitForSeconds(0);
		
		for (int i = 0; i < 30; i++)
		{
			puzzleGemAppearAniFakeT[i] = GUILib.addPicRelateToWidth(0f,0, 1/(float)horiLineCount, MaterialLib.puzzleMat, puzzleGems[i].lv == 1 ? ((puzzleGems[i].isHided) ? (MaterialLib.lv1GemUV[7]) : (MaterialLib.lv1GemUV[puzzleGems[i].element])) : ((puzzleGems[i].isHided) ? (MaterialLib.lv2GemUV[7]) : (MaterialLib.lv2GemUV[puzzleGems[i].element]))  );
			puzzleGemAppearAniFakeT[i].position = puzzleGems[i].myT.position;
			puzzleGemAppearAniFakeT[i].localScale = new Vector3(0.2f, 0.2f, 0.2f);
			puzzleGemAppearAniFakeT[i].renderer.material.color = new Color(1, 1, 1, 0);
		}
		
		
		yield return new WaitForSeconds(0);
		yield return new WaitForSeconds(0);
		
		
		yield return new WaitForSeconds(0.30f);
		// Reveals anti-diagonals where row + column is constant, from the bottom-right (9) to the
		// top-left (0). The gaps grow from 0.048 s to 0.08 s at the middle, then shrink.
		AniSingleAppear(new int[]{29});
		yield return new WaitForSeconds(0.048f);
		AniSingleAppear(new int[]{28,23});
		yield return new WaitForSeconds(0.056f);
		AniSingleAppear(new int[]{27,22,17});
		yield return new WaitForSeconds(0.064f);
		AniSingleAppear(new int[]{26,21,16,11});
		yield return new WaitForSeconds(0.072f);
		AniSingleAppear(new int[]{25,20,15,10,5});
		yield return new WaitForSeconds(0.08f);
		AniSingleAppear(new int[]{24,19,14,9,4});
		yield return new WaitForSeconds(0.072f);
		AniSingleAppear(new int[]{18,13,8,3});
		yield return new WaitForSeconds(0.064f);
		AniSingleAppear(new int[]{12,7,2});
		yield return new WaitForSeconds(0.056f);
		AniSingleAppear(new int[]{6,1});
		yield return new WaitForSeconds(0.048f);
		AniSingleAppear(new int[]{0});
		yield return new WaitForSeconds(0.41f);
		
		for (int i = 0; i < 30; i++)
		{
			puzzleGems[i].myR.enabled = true;
			Object.Destroy(puzzleGemAppearAniFakeT[i].gameObject);
		}
		
		// During a puzzle round or outside the menu, buttons stay disabled with the enable counter
		// set to -1, or -2 outside the menu; otherwise they are forced on.
		if(enableButton)
		{
			if(duringPuzzleRound || RestoreGameplay.gameState != GameState.menu)
			{
				GUILibObject.DisableGUIButton();
				GUILibObject._enableGUIButtonCounter = -1;
				
				if(RestoreGameplay.gameState != GameState.menu)
				{
					GUILibObject._enableGUIButtonCounter = -2;
				}
			}
			else
			{
				GUILibObject.ForceEnableGUIButton();
			}
		}
		
		if(functionCalledWhenFinish != null)
		{
			functionCalledWhenFinish();
		}
	}
	
	public static Transform[] puzzleGemAppearAniFakeT = new Transform[30];
	
	/// <summary>
	/// Each listed picture fades in and scales from 0 to 1 over 0.4 s, with a steep start to the
	/// scale curve.
	/// </summary>
	private static void AniSingleAppear(int[] i)
	{
		for(int x=0; x<i.Length;x++)
		{
			AniLib.ColorOnce_Acceleration(puzzleGemAppearAniFakeT[i[x]], new Color(1, 1, 1, 0.29803923f), 0.4f, new Color(0, 0, 0, 1)).CreateEnd(0.4f, AniEndAction.doNothing);
			AniLib.ScaleXY_AniCurve(puzzleGemAppearAniFakeT[i[x]], new Keyframe[]{new Keyframe(0,0,0,15), new Keyframe(0.4f, 1)}, new Keyframe[]{new Keyframe(0,0,0,15), new Keyframe(0.4f, 1)}).CreateEnd(0.4f, AniEndAction.doNothing);
		}
	}
	
	/// <summary>
	/// Finishes the appear animation at once: shows the real gems and destroys the pictures.
	/// </summary>
	public static void EndAniAppear()
	{
		for (int i = 0; i < 30; i++)
		{
			puzzleGems[i].myR.enabled = true;
			Object.Destroy(puzzleGemAppearAniFakeT[i].gameObject);
		}
	}
	
	/// <summary>
	/// Uses Labyrinth's HP bar as the countdown. It swaps its sprites, fills it to 1, and animates
	/// it to 0 over the given time.
	/// </summary>
	public static void StartNewTimeBar(float time)
	{
		Labyrinth.newHPBar.decor_Sprite.spriteId = 10;
		Labyrinth.newHPBar.hp_9Sprtie.spriteId = 5;
        Labyrinth.newHPBar.loss_9Sprite.dimensions = new Vector2(0, Labyrinth.newHPBar.loss_9Sprite.dimensions.y);
        Labyrinth.newHPBar.animatingValue = 1;
        Labyrinth.newHPBar._finalValue = 1;
		Labyrinth.newHPBar.ChangeTo(0, time);
	}
	
	public static IEnumerator EndNewTimeBar(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		EndNewTimeBar();
	}
	
	/// <summary>
	/// Restores the HP bar sprites and jumps to the player's current HP fraction.
	/// </summary>
	public static void EndNewTimeBar()
	{
		Labyrinth.newHPBar.decor_Sprite.spriteId = 9;
		Labyrinth.newHPBar.hp_9Sprtie.spriteId = 6;
		Labyrinth.newHPBar.ChangeToInstantly(PlayerData.mCurrentHP / PlayerData.mMaxHP);
	}
	
	/// <summary>
	/// Starts a tutorial drag from the cell stored in Tutorial instead of a real touch. The hand
	/// icon goes 1000 units above the finger picture rather than 0.1 screen heights.
	/// </summary>
	public void FakeButtonDownFunctionFromTutorial()
	{
		duringPuzzleRound = duringPuzzleRoundBeforeCheckDie = duringPlayerRound = true;
		
		Tutorial.instance.enabled = true; // start the puzzle

		touchedGemX = Tutorial.instance.touchedGemX;
		touchedGemY = Tutorial.instance.touchedGemY;
		
		lastPos = touchedGemY*horiLineCount + touchedGemX;
		currentGem = puzzleGems[lastPos];
		
		currentGem.currentGem();
		
		if(!isFreeToMoveWithinTime || timeBar.enabled == false)
		{
			timeBarStarted = false;
		}
		
		handIconT.position = new Vector3(fakeCurrentGem.myT.position.x, fakeCurrentGem.myT.position.y+1000, handIconT.position.z);
		
		activated = true;
		
		gemAnimationFake1.myT.position = new Vector3(PuzzleGem.positions[lastPos].x, PuzzleGem.positions[lastPos].y, gemAnimationFake1.myT.position.z);
		gemAnimationFake1.myR.enabled = true;
		gemAnimationFake1.mesh.uv = currentGem.mesh.uv;
		
		lab.DisplayAttackHint(currentGem.element);
	}
}
