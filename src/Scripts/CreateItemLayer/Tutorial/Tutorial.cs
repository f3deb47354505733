/*
 * Runs scripted puzzle tutorials on a board of 30 gems laid out 6 columns by 5 rows. A subclass
 * calls MyAwake to block input and route the puzzle's start button through the tutorial. Each step
 * then calls setTargetGem to pick the required move, mask the board outside that move's rectangle
 * and save the board. Update clamps the real or faked finger to the rectangle and passes each
 * crossed cell to the puzzle. When the touch ends, checkCanNextStep either advances step and calls
 * showTutorial again, or restores the saved board and shows an explanation. passControlToPuzzle
 * removes all of this and returns normal input.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Linq;

using Native;
using Input = UnityEngine.Input;

/// <summary>
/// Tutorial base class. All tutorial should inherit this class.
/// </summary>
public abstract class Tutorial : JO
{
    /// <summary>
    /// Original elements of the gems before the step.
    /// </summary>
    protected int[] originalGemElements = new int[30];
    /// <summary>
    /// Holds each gem's level, saved together with originalGemElements. reArrangeGemElements
    /// restores a saved level only when it is 1 or 2.
    /// </summary>
    protected int[] originalLv = new int[30];
    /// <summary>
    /// Counter for limiting the tutorial stage.
    /// </summary>
    protected int tutorNum = 10;

    protected Tutorial()
        : base()
    {
    }

    /// <summary>
    /// Magics which applied when the game play's phase is tutorial.
    /// </summary>
    public const float hintAppearTime = 1.5f;
    /// <summary>
    /// When fakingInput is true, this transform's position stands in for the first touch in
    /// _GetTouchedGem. Releasing the touch then no longer ends the drag in Update.
    /// </summary>
    public Transform fakeFingerT;
    public bool fakingInput = false;
    public static Tutorial instance;
    public static Tutorial instance2;
    protected static Transform[] tutorMask = new Transform[4];
    protected string[] helpStrings;
    protected int helpStringCounter = 0;
    public Animate_Color startGemAni;
    public PuzzleGem gemWithAni;
    protected int step = 0;
    protected bool activated = false;
    int targetStartGemPos;
    protected int targetEndGemPos;
    protected Arrow a;
    public Transform arrowT;
    public Transform arrowT2;
    /// <summary>
    /// Root of the current mask meshes. Later mask blocks are parented under it, so one Destroy in
    /// DestroyObjects removes them all.
    /// </summary>
    protected static GameObject maskGO;
    /// <summary>
    /// These four hold the top-left cell and the size in cells of the rectangle the player may drag
    /// in. They are static so that the static addTutorMask can read them.
    /// </summary>
    public static int startX;
    public static int startY;
    public static int xWidth;
    public static int yWidth;
    public int touchedGemX;
    public int touchedGemY;
    public GUI_Button puzzleStartDetectionButton;
    protected Transform snakeArrowT = null;
    /// <summary>
    /// When set, lists the gem indices the finger may stay on. Update compares the cell recorded
    /// before this frame's refresh against the list, and any other cell ends the drag.
    /// </summary>
    protected int[] canOnlyMoveThisGem = null;

    /// <summary>
    /// A subclass shows the content for the current value of step. Every NextStep overload
    /// increments step and then calls this.
    /// </summary>
    public abstract void showTutorial();

    /// <summary>
    /// Delayed showTutorial(void) class.
    /// </summary>
    /// <param name="time">Delayed time.</param>
    /// <returns></returns>
    public IEnumerator showTutorial(float time)
    {
        yield return new WaitForSeconds(time);
        showTutorial();
    }

    /// <summary>
    /// Common awake routine for child class's awake(void) function.
    /// </summary>
    protected void MyAwake()
    {
        // The component is disabled so Update reads no touches until a subclass enables it.
        instance = this;
        this.enabled = false;
        helpStringCounter = 0;
        step = 0;
        // The full-screen block mask stays on until a dialog's OK button, NextStep(time, true) or
        // a passControlToPuzzle variant turns it off.
        GUILibObject.blockControlMaskC.enabled = true;
        Puzzle.isTutorial = true;
        puzzleStartDetectionButton = Puzzle.puzzleStartDetectButtonT.GetComponent<GUI_Button>();
        // The button's handlers are cleared first so only the tutorial's handler runs when it is
        // pressed. Both passControlToPuzzle variants swap back to the puzzle's normal handler the
        // same way.
        puzzleStartDetectionButton.EmptyButtonDownEvent();
        puzzleStartDetectionButton.buttonDownEvent += Puzzle.instance.buttonDownFunctionFromTutorial;
        RestoreGameplay.EnableMenu();
    }

    /// <summary>
    /// Records the target move without animating the gem, masking or saving the board. It also
    /// leaves xWidth and yWidth at the values from the previous setTargetGem.
    /// </summary>
    protected void setTargetGemOnly(int targetStartGemPos, int targetEndGemPos, bool destroyOwl = true)
    {
        DestroyObjects(destroyOwl);
        this.targetStartGemPos = targetStartGemPos;
        this.targetEndGemPos = targetEndGemPos;
        // Converts the board index to a cell, since rows are 6 gems wide. For example, index 14 is
        // column 2, row 2.
        startX = targetStartGemPos % 6;
        startY = targetStartGemPos / 6;
    }

    /// <summary>
    /// Set target gem data for the step.
    /// </summary>
    /// <param name="targetStartGemPos">Target start gem's poisition.</param>
    /// <param name="targetEndGemPos">Target end gem's position.</param>
    /// <param name="destroyOwl">Whether destroy owl or not.</param>
    protected void setTargetGem(int targetStartGemPos, int targetEndGemPos, bool destroyOwl = true)
    {
        DestroyObjects(destroyOwl);
        this.targetStartGemPos = targetStartGemPos;
        this.targetEndGemPos = targetEndGemPos;
        gemWithAni = Puzzle.puzzleGems[targetStartGemPos];
        // Pulses the start gem's alpha between 0.1 and 1, taking 0.4 s each way, until iTween.Stop
        // runs in DestroyObjects.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0.1f, "to", 1f, "time", 0.4f, "loopType", iTween.LoopType.pingPong, "onupdate", (Action<object>)(newVal =>
            {
                gemWithAni.myR.material.color = new Color(1f, 1f, 1f, (float)newVal);
            }
        )));
        startX = targetStartGemPos % 6;
        startY = targetStartGemPos / 6;
        int endX = targetEndGemPos % 6;
        int endY = targetEndGemPos / 6;

        // Turns the two cells into a top-left corner and an inclusive size. For example, start 14
        // (2,2) and end 12 (0,2) give xWidth 3, and startX moves back to 0.
        if (endX >= startX)
        {
            Tutorial.xWidth = endX - startX + 1;
        }
        else
        {
            Tutorial.xWidth = startX - endX + 1;
            startX -= Tutorial.xWidth - 1;
        }
        if (endY >= startY)
        {
            Tutorial.yWidth = endY - startY + 1;
        }
        else
        {
            Tutorial.yWidth = startY - endY + 1;
            startY -= Tutorial.yWidth - 1;
        }
        // DestroyObjects at the top of this method has just set maskGO to null, so a new mask is
        // drawn for this rectangle.
        if (maskGO == null)
        {
            addTutorMask();
        }
        // The board is saved here so that checkCanNextStep can roll back a wrong move through
        // reArrangeGemElements.
        saveGemElements();
    }

    void Update()
    {
        // While the puzzle is active, either no single touch or a touch that has ended means the
        // drag is over. Input is evaluated and Update stops here, unless input is being faked, in
        // which case the fake finger keeps driving the drag.
        if (Puzzle.activated && ((Input.touchCount != 1 || Input.touches[0].phase == TouchPhase.Ended)))
        {
            if (!fakingInput)
            {
                this.checkCanNextStep();
                return;
            }
        }
        // i and u keep the previously touched cell, and _GetTouchedGem then overwrites touchedGemX
        // and touchedGemY with the current one.
        int i = touchedGemX, u = touchedGemY;
        _GetTouchedGem(startX, startY, xWidth, yWidth);
        if (canOnlyMoveThisGem != null)
        {
            if (CheckOutsideGem(u * 6 + i))
            {
                return;
            }
        }
        // If the finger jumped several cells in one frame, this walks from the old cell to the new
        // one, one step per cell along the longer axis, so the puzzle receives every cell in
        // between. For example, from (1,1) to (4,2): zhengfuI 3 is at least zhengfuU 1 and both
        // directions are +1. The walk visits (2,2), (3,2) and (4,2), with u clamped at row 2.
        if (i != touchedGemX || u != touchedGemY)
        {
            int zhengfuI;
            int divideI = touchedGemX - i;
            int zhengfuU;
            int divideU = touchedGemY - u;
            // After this, zhengfuI and zhengfuU hold the absolute distances. divideI and divideU
            // become the unit direction: -1, 0 or 1.
            if (divideI != 0)
            {
                zhengfuI = (touchedGemX - i) > 0 ? (touchedGemX - i) : -(touchedGemX - i);
                divideI /= zhengfuI;
            }
            else
            {
                zhengfuI = 0;
            }
            if (divideU != 0)
            {
                zhengfuU = (touchedGemY - u) > 0 ? (touchedGemY - u) : -(touchedGemY - u);
                divideU /= zhengfuU;
            }
            else
            {
                zhengfuU = 0;
            }
            if (zhengfuI >= zhengfuU)
            {
                while (--zhengfuI >= 0)
                {
                    i += divideI;
                    u += divideU;

                    if (divideU > 0 && u > touchedGemY)
                    {
                        u = touchedGemY;
                    }
                    else if (divideU < 0 && u < touchedGemY)
                    {
                        u = touchedGemY;
                    }
                    Puzzle.instance.buttonOverFunctionFromTutorial(i, u);
                }
            }
            else
            {
                // This is the mirror case, with y as the longer axis and x clamped at the target
                // column.
                while (--zhengfuU >= 0)
                {
                    i += divideI;
                    u += divideU;

                    if (divideI > 0 && i > touchedGemX)
                    {
                        i = touchedGemX;
                    }
                    else if (divideI < 0 && i < touchedGemX)
                    {
                        i = touchedGemX;
                    }
                    Puzzle.instance.buttonOverFunctionFromTutorial(i, u);
                }
            }
        }
    }
    /// <summary>
    /// Used as the OK callback of ShowDialog(string). It removes the owl and lifts the block mask
    /// so the player can try again.
    /// </summary>
    protected void _UnBlockControl()
    {
        if (Owl.instance != null)
        {
            Owl.instance.Kill();
        }
        GUILibObject.blockControlMaskC.enabled = false;
    }

    /// <summary>
    /// Destroy the contents' method.
    /// </summary>
    public virtual void Destroy()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Returns false when a is one of the allowed gems. Otherwise it evaluates the drag through
    /// checkCanNextStep, deactivates the puzzle and returns true, so Update stops for this frame.
    /// </summary>
    public bool CheckOutsideGem(int a)
    {
        for (int i = 0; i < canOnlyMoveThisGem.Length; i++)
        {
            if (canOnlyMoveThisGem[i] == a)
            {
                return false;
            }
        }
        checkCanNextStep();
        Puzzle.activated = false;
        return true;
    }

    /// <summary>
    /// The first mask drawn becomes maskGO, and later ones are parented to it so they are destroyed
    /// together.
    /// </summary>
    public void DrawNewPuzzleMaskConcave(int outterX, int outterY, int outterWidth, int outterHeight, int x, int y, int width, int height)
    {
        GUILibObject.currentGUILayer = 3;
        GUILib.DrawPuzzleMask(outterX, outterY, outterWidth, outterHeight, x, y, width, height);
        if (maskGO == null)
        {
            maskGO = CreateMesh.tmpGO;
        }
        else
        {
            GUILibObject.tmpT.parent = maskGO.transform;
        }
    }

    public void DrawNewPuzzleMaskConvex(int x, int y, int width, int height, int type)
    {

        // Maps grid cells to world space, where y counts down from the top row; 5-y flips it
        // because world y grows upward. For row 0 with height 1, the block spans from bottom + 5
        // cells down to bottom + 4 cells.
        CreateMesh.CreateMaskBlock(new Float4(GUILibObject.left + Puzzle.puzzleWorldWidth * x, GUILibObject.bottom + Puzzle.puzzleWorldWidth * (5-y),
                                              GUILibObject.left + Puzzle.puzzleWorldWidth * (x + width),
                                              GUILibObject.bottom + Puzzle.puzzleWorldWidth * (5-y-height)),
                                   type);
        GUILibObject.tmpT = CreateMesh.tmpGO.transform;
        GUILibObject.tmpT.position = new Vector3(GUILibObject.tmpT.position.x, GUILibObject.tmpT.position.y, GUILib.getLayerZPos(GUIDepthLayer.puzzleGemMask));
        // The collider and GUI_Button let the mask block itself receive touches.
        CreateMesh.tmpGO.AddComponent<MeshCollider>();
        CreateMesh.tmpGO.AddComponent<GUI_Button>();
        CreateMesh.tmpGO.layer = 8;
        if (maskGO == null)
        {
            maskGO = CreateMesh.tmpGO;
        }
        else
        {
            GUILibObject.tmpT.parent = maskGO.transform;
        }
    }

    protected void NextStep()
    {
        step++;
        showTutorial();
    }

    /// <summary>
    /// These overloads ignore all their arguments and behave exactly like NextStep().
    /// </summary>
    protected void NextStep(int a, int b, int c, Vector3 pos, PuzzleGem[] g, ref float percent, ref float additonalPercentToMagnitude)
    {
        step++;
        showTutorial();
    }

    protected void NextStep(ActiveSkill activeSkill)
    {
        step++;
        showTutorial();
    }
    /// <summary>
    /// WaitForSeconds(0) still yields, so the step runs on a later frame rather than inside the
    /// callback that called this method.
    /// </summary>
    protected void NextStepNextFrame()
    {
        StartCoroutine(NextStep(0f));
    }

    protected IEnumerator NextStep(float time, bool enableControl = false)
    {
        yield return new WaitForSeconds(time);
        NextStep();
        if (enableControl)
        {
            GUILibObject.blockControlMaskC.enabled = false;
        }
    }

    /// <summary>
    /// Change puzzle gems to original elements.
    /// </summary>
    protected void reArrangeGemElements()
    {
        // If gem 0 is at level 2, the level-2 mark moves to gem 1 before the comparison below.
        if (Puzzle.puzzleGems[0].lv == 2)
        {
            Puzzle.puzzleGems[0].lv = 1;
            Puzzle.puzzleGems[1].lv = 2;
        }
        // Only gems that differ from the snapshot are changed. A saved level other than 1 or 2 and
        // a saved element of 0 are not restored.
        for (i = 0; i < 30; i++)
        {
            if (originalGemElements[i] != Puzzle.puzzleGems[i].element || originalLv[i] != Puzzle.puzzleGems[i].lv)
            {
                if (originalLv[i] == 1 || originalLv[i] == 2)
                {
                    Puzzle.puzzleGems[i].lv = originalLv[i];
                }

                if (originalGemElements[i] != 0)
                {
                    Puzzle.puzzleGems[i].changeElement(originalGemElements[i]);
                }
            }
        }
    }

    /// <summary>
    /// Save the puzzle gems elements.
    /// </summary>
    protected void saveGemElements()
    {
        for (i = 0; i < 30; i++)
        {
            originalGemElements[i] = Puzzle.puzzleGems[i].element;
            originalLv[i] = Puzzle.puzzleGems[i].lv;
        }
    }

    /// <summary>
    /// Re-check whether the user controlled puzzle gems correctly.
    /// </summary>
    public void checkCanNextStep()
    {
        // The drag's last cell becomes its recorded end.
        Puzzle.endGemPos = Puzzle.lastPos;
        // The move counts as correct if it went from target start to target end, or the reverse
        // way when the two cells are adjacent.
        if ((Puzzle.startGemPos == targetStartGemPos && Puzzle.endGemPos == targetEndGemPos) ||
            (Puzzle.endGemPos == targetStartGemPos && Puzzle.startGemPos == targetEndGemPos && Puzzle._IsNextTo(Puzzle.endGemPos, Puzzle.startGemPos)))
        {
            JO.puzzle.endPlayerRoundFromTutorial();
            NextStep();
        }
        else
        {
            // On a wrong move, the round ends without moving on and gem materials are reset. The
            // saved board is restored, and the player either gets an explanation (if gems moved)
            // or is simply unblocked.
            JO.puzzle.endPlayerRoundWithoutMovingOn();
            for (int i = 0; i < 30; i++)
            {
                Puzzle.puzzleGems[i].myR.sharedMaterial = MaterialLib.puzzleMat;
            }
            gemWithAni = Puzzle.puzzleGems[targetStartGemPos];
            reArrangeGemElements();
            if (Puzzle.haveMoved)
            {
                ShowDialog("TUTORIAL_62");
            }
            else
            {
                _UnBlockControl();
            }
            Puzzle.haveMoved = false;
        }
    }

    /// <summary>
    /// Add tutorial mask which covers the puzzle.
    /// </summary>
    protected static void addTutorMask()
    {
        GUILibObject.currentGUILayer = 3;
        // The rectangle is given in fractions of the board, and the y values are further scaled by
        // 0.55556. For example, a 2×1 area at (1,2) gives x 1/6, y 2/5·0.55556, width 2/6 and
        // height 1/5·0.55556.
        GUILib.DrawPuzzleMask(startX / 6f, startY / 5f * 0.55556f, xWidth / 6f, yWidth / 5f * 0.55556f, 0.1f);
        maskGO = CreateMesh.tmpGO;
    }

    /// <summary>
    /// Destroy objects.
    /// </summary>
    protected void DestroyObjects(bool destroyOwl = true)
    {
        if (Owl.instance != null && destroyOwl)
        {
            Owl.instance.Kill();
        }
        if (arrowT != null)
        {
            GameObject.Destroy(arrowT.gameObject);
        }
        if (arrowT2 != null)
        {
            GameObject.Destroy(arrowT2.gameObject);
        }
        if (maskGO != null)
        {
            GameObject.Destroy(maskGO);
            maskGO = null;
        }
        if (startGemAni != null)
        {
            // This block requires gemWithAni to be set whenever startGemAni is non-null, because
            // its material is reset here.
            startGemAni.aniEndAction = AniEndAction.destroyScript;
            startGemAni.endBehaviour();
            gemWithAni.myR.sharedMaterial = MaterialLib.puzzleMat;
        }
        iTween.Stop(gameObject);
        for (int i = 0; i < 30; i++)
        {
            Puzzle.puzzleGems[i].myR.sharedMaterial = MaterialLib.puzzleMat;
        }
    }

    /// <summary>
    /// Ends the tutorial by restoring full speed, the normal shader and random drops. It then
    /// removes the masks, clears isTutorial, destroys this object and returns the start button to
    /// the puzzle's normal handler.
    /// </summary>
    protected void passControlToPuzzle()
    {
        MaterialLib.puzzleMat.shader = ShaderLib.normalShader;
        RestoreGameplay.DisableMenu();
        Puzzle.useFixedDrop = false;

        Time.timeScale = 1f;
        GUILibObject.blockControlMaskC.enabled = false;
        DestroyObjects();
        Puzzle.isTutorial = false;
        // Unity carries out Destroy at the end of the frame, so the handler swap below still runs.
        Destroy(gameObject);

        puzzleStartDetectionButton.EmptyButtonDownEvent();
        puzzleStartDetectionButton.buttonDownEvent += Puzzle.instance.buttonDownFunction;
    }

    /// <summary>
    /// Works like passControlToPuzzle, but isTutorial stays true and this object stays alive.
    /// </summary>
    protected void passControlToPuzzleAndStillInTutorialMode()
    {
        MaterialLib.puzzleMat.shader = ShaderLib.normalShader;
        RestoreGameplay.DisableMenu();
        Puzzle.useFixedDrop = false;

        Time.timeScale = 1f;
        GUILibObject.blockControlMaskC.enabled = false;
        DestroyObjects();

        puzzleStartDetectionButton.EmptyButtonDownEvent();
        puzzleStartDetectionButton.buttonDownEvent += Puzzle.instance.buttonDownFunction;
    }

    /// <summary>
    /// Converts the fake finger or the first touch into a column and a row, clamped to the
    /// rectangle. The widths are decremented to give inclusive maximum offsets: for example, startX
    /// 1 with xWidth 3 allows columns 1 to 3. The parameters hide the static fields of the same
    /// names.
    /// </summary>
    public void _GetTouchedGem(int startX, int startY, int xWidth, int yWidth)
    {
        if (fakingInput)
        {
            xWidth--;
            yWidth--;
            touchedGemX = (int)(fakeFingerT.position.x / Puzzle.puzzleWorldWidth);
            if (touchedGemX > startX + xWidth)
            {
                touchedGemX = startX + xWidth;
            }
            else if (touchedGemX < startX)
            {
                touchedGemX = startX;
            }
            // Rows count downward from the board's top edge, so y is negated after adding the
            // upper part's height.
            touchedGemY = (int)(-(fakeFingerT.position.y + Puzzle.puzzleUpperPartWorldHeight) / Puzzle.puzzleWorldWidth);
            if (touchedGemY < startY)
            {
                touchedGemY = startY;
            }
            else if (touchedGemY > startY + yWidth)
            {
                touchedGemY = startY + yWidth;
            }
        }
        else
        {
            xWidth--;
            yWidth--;
            Vector3 touchPos = GUILib.screenToGUIWorldPos(Input.touches[0].position);
            touchedGemX = (int)(touchPos.x / Puzzle.puzzleWorldWidth);
            if (touchedGemX > startX + xWidth)
            {
                touchedGemX = startX + xWidth;
            }
            else if (touchedGemX < startX)
            {
                touchedGemX = startX;
            }
            touchedGemY = (int)(-(touchPos.y + Puzzle.puzzleUpperPartWorldHeight) / Puzzle.puzzleWorldWidth);
            if (touchedGemY < startY)
            {
                touchedGemY = startY;
            }
            else if (touchedGemY > startY + yWidth)
            {
                touchedGemY = startY + yWidth;
            }
        }
    }

    /// <summary>
    /// Restore player's HP full.
    /// </summary>
    public static void RestoreHP()
    {
        PlayerData.mCurrentHP = PlayerData.mMaxHP;
        Labyrinth.instance.ApplyEffectToPlayer(0f, false);
    }

    /// <summary>
    /// Reads a number that ends with '~' within the first 10 characters, strips it from str and
    /// returns it. For example, "12~Hello" returns 12 and str becomes "Hello". An empty string, a
    /// non-digit first character, a missing '~' or an unparsable prefix returns -1 and leaves str
    /// unchanged.
    /// </summary>
    public static int GetMonsterIDForDialog(ref string str)
    {
        if (str == null || str.Length == 0)
        {
            return -1;
        }

        if (!char.IsNumber(str[0]))
        {
            return -1;
        }

        int iMaxIndex = 10;
        if (iMaxIndex > str.Length)
        {
            iMaxIndex = str.Length;
        }

        for (int i = 0; i < iMaxIndex; ++i)
        {
            if (str[i] == '~')
            {
                int iResult;
                if (int.TryParse(str.Substring(0, i), out iResult))
                {
                    str = str.Substring(i + 1);
                    return iResult;
                }
                else
                {
                    return -1;
                }
            }
        }
        return -1;
    }

    protected void ShowDialogWithPossibleIcon()
    {
        ShowDialog();
    }

    /// <summary>
    /// Shows the next entry of helpStrings and advances helpStringCounter. Its OK button moves to
    /// the next step on a later frame, and the owl is created if it is absent.
    /// </summary>
    protected void ShowDialog()
    {
        DialogBuilder dialog = new DialogBuilder();
        dialog.SetTitle(Locale.t(helpStrings[helpStringCounter++]));
        dialog.AddButton(Locale.t("LABEL_OK"), NextStepNextFrame, false, true, 500f)
            .Show(true);
        if (Owl.instance == null)
        {
            Owl.Create();
        }
    }
    /// <summary>
    /// Blocks input until OK is pressed, which calls _UnBlockControl instead of moving to the next
    /// step.
    /// </summary>
    protected void ShowDialog(string title)
    {
        GUILibObject.blockControlMaskC.enabled = true;
        DialogBuilder dialog = new DialogBuilder();
        dialog.SetTitle(Locale.t(title));
        dialog.AddButton(Locale.t("LABEL_OK"), _UnBlockControl, false, true, 500f)
            .Show(true);
        if (Owl.instance == null)
        {
            Owl.Create();
        }
    }

    /// <summary>
    /// elements needs at least 30 entries, one per gem in row-major order.
    /// </summary>
    protected void SetPuzzleElement(int[] elements)
    {
        for (int i = 0; i < 30; i++)
        {
            Puzzle.puzzleGems[i].changeElement(elements[i]);
        }
    }

    /// <summary>
    /// Writes the fixed board straight into the element fields, row by row, instead of calling
    /// changeElement as SetPuzzleElement does.
    /// </summary>
    protected void ArrangePuzzle()
    {
        Puzzle.puzzleGems[0].element = 1; Puzzle.puzzleGems[1].element = 6; Puzzle.puzzleGems[2].element = 2; Puzzle.puzzleGems[3].element = 4; Puzzle.puzzleGems[4].element = 3; Puzzle.puzzleGems[5].element = 2;
        Puzzle.puzzleGems[6].element = 6; Puzzle.puzzleGems[7].element = 3; Puzzle.puzzleGems[8].element = 6; Puzzle.puzzleGems[9].element = 1; Puzzle.puzzleGems[10].element = 2; Puzzle.puzzleGems[11].element = 3;
        Puzzle.puzzleGems[12].element = 2; Puzzle.puzzleGems[13].element = 1; Puzzle.puzzleGems[14].element = 5; Puzzle.puzzleGems[15].element = 6; Puzzle.puzzleGems[16].element = 3; Puzzle.puzzleGems[17].element = 2;
        Puzzle.puzzleGems[18].element = 1; Puzzle.puzzleGems[19].element = 3; Puzzle.puzzleGems[20].element = 6; Puzzle.puzzleGems[21].element = 2; Puzzle.puzzleGems[22].element = 6; Puzzle.puzzleGems[23].element = 1;
        Puzzle.puzzleGems[24].element = 6; Puzzle.puzzleGems[25].element = 1; Puzzle.puzzleGems[26].element = 2; Puzzle.puzzleGems[27].element = 4; Puzzle.puzzleGems[28].element = 1; Puzzle.puzzleGems[29].element = 3;
    }

    protected void UpdatePuzzleAppearance()
    {
        for (int i = 0; i < 30; i++)
        {
            Puzzle.puzzleGems[i].UpdateAppearance();
        }
    }

    protected void _ShowDialogNextBattle()
    {
        // Unsubscribing makes this a one-shot handler for the next battle entry. It shows the next
        // help dialog after 0.4 s.
        SkillInstance.enterBattleZoneEvent -= _ShowDialogNextBattle;
        StartCoroutine(ShowDialog(0.4f));
    }

    /// <summary>
    /// A one-shot handler that advances step and writes fixed enemy stats for the battle chosen by
    /// tutorNum. Values outside 0 to 3, including the default 10, leave the stats unchanged. It
    /// then calls Labyrinth.CalculateDisplayKiller and shows the step after 0.4 s.
    /// </summary>
    protected void _ShowTutorialNextBattle()
    {
        SkillInstance.enterBattleZoneEvent -= _ShowTutorialNextBattle;
        step++;
        Debug.Log("Current Tutornum is " + tutorNum);
        float hitpoint;
        if (tutorNum == 0)
        {
            // Each chained assignment sets current and max HP to the same value.
            hitpoint = Labyrinth.BattleZoneEnemy[0].mData.mCurrentHP = Labyrinth.BattleZoneEnemy[0].mData.mMaxHP = 3900;
            Labyrinth.BattleZoneEnemy[0].mData.mAttack = 1200;
            Labyrinth.BattleZoneEnemy[0].mData.mDefence = 80;
            Labyrinth.BattleZoneEnemy[0].mData.mTotalReadyRound = Labyrinth.BattleZoneEnemy[0].mData.mReadyRound = 3;
            hitpoint = Labyrinth.BattleZoneEnemy[1].mData.mCurrentHP = Labyrinth.BattleZoneEnemy[1].mData.mMaxHP = 2700;
            Labyrinth.BattleZoneEnemy[1].mData.mAttack = 7200;
            Labyrinth.BattleZoneEnemy[1].mData.mDefence = 160;
            Labyrinth.BattleZoneEnemy[1].mData.mReadyRound = 1;
            Labyrinth.BattleZoneEnemy[1].mData.mTotalReadyRound = 2;
        }
        else if (tutorNum == 1)
        {
            hitpoint = Labyrinth.BattleZoneEnemy[0].mData.mCurrentHP = Labyrinth.BattleZoneEnemy[0].mData.mMaxHP = 30;
            Labyrinth.BattleZoneEnemy[0].mData.mAttack = 20;
            Labyrinth.BattleZoneEnemy[0].mData.mDefence = 0;
            hitpoint = Labyrinth.BattleZoneEnemy[1].mData.mCurrentHP = Labyrinth.BattleZoneEnemy[1].mData.mMaxHP = 30;
            Labyrinth.BattleZoneEnemy[1].mData.mAttack = 20;
            Labyrinth.BattleZoneEnemy[1].mData.mDefence = 0;
            hitpoint = Labyrinth.BattleZoneEnemy[2].mData.mCurrentHP = Labyrinth.BattleZoneEnemy[2].mData.mMaxHP = 30;
            Labyrinth.BattleZoneEnemy[2].mData.mAttack = 20;
            Labyrinth.BattleZoneEnemy[2].mData.mDefence = 0;
        }
        else if (tutorNum == 2)
        {
            hitpoint = Labyrinth.BattleZoneEnemy[0].mData.mCurrentHP = Labyrinth.BattleZoneEnemy[0].mData.mMaxHP = 21500;
            Labyrinth.BattleZoneEnemy[0].mData.mAttack = 1250;
            Labyrinth.BattleZoneEnemy[0].mData.mDefence = 240;
            Labyrinth.BattleZoneEnemy[0].mData.mData.child.characteristic = Enemy.Characteristic.Tidal;
            Labyrinth.BattleZoneEnemy[0].mData.mTotalReadyRound = Labyrinth.BattleZoneEnemy[0].mData.mReadyRound = 2;
        }
        else if (tutorNum == 3)
        {
            Debug.Log("Current Tutornum is 3 " );
            hitpoint = Labyrinth.BattleZoneEnemy[0].mData.mCurrentHP = Labyrinth.BattleZoneEnemy[0].mData.mMaxHP = 430000;
            Labyrinth.BattleZoneEnemy[0].mData.mAttack = 22500;
            Labyrinth.BattleZoneEnemy[0].mData.mDefence = 0;
            Labyrinth.BattleZoneEnemy[0].mData.mData.child.characteristic = Enemy.Characteristic.Tidal;
            Labyrinth.BattleZoneEnemy[0].mData.mTotalReadyRound = Labyrinth.BattleZoneEnemy[0].mData.mReadyRound = 2;
        }

        Labyrinth.CalculateDisplayKiller();
        StartCoroutine(ShowTutorial(0.4f));
    }

    protected IEnumerator ShowTutorial(float time)
    {
        yield return new WaitForSeconds(time);
        showTutorial();
    }

    protected IEnumerator ShowDialog(float time)
    {
        yield return new WaitForSeconds(time);
        ShowDialog();
    }

    /// <summary>
    /// For an even length below 8, the arrow is centred between middleGem and its right neighbour
    /// (horizontal) or the gem below it (+6, vertical). Otherwise it sits on middleGem. For
    /// example, length 4 RIGHT at gem 13 is centred between gems 13 and 14.
    /// </summary>
    protected void CreateArrow(int middleGem, Arrow.direction direction, int length)
    {
        Arrow a;
        if (length % 2 == 0 && length < 8)
        {
            if (direction == Arrow.direction.RIGHT || direction == Arrow.direction.LEFT)
            {
                a = Arrow.Create((Puzzle.puzzleGems[middleGem].myT.position + Puzzle.puzzleGems[middleGem + 1].myT.position) / 2 +
                    new Vector3(0f, 0f, GUILib.getLayerZPos(GUIDepthLayer.fakePuzzleGem)), direction, length);
            }
            else
            {
                a = Arrow.Create((Puzzle.puzzleGems[middleGem].myT.position + Puzzle.puzzleGems[middleGem + 6].myT.position) / 2 +
                    new Vector3(0f, 0f, GUILib.getLayerZPos(GUIDepthLayer.fakePuzzleGem)), direction, length);
            }
        }
        else
        {
            a = Arrow.Create(Puzzle.puzzleGems[middleGem].myT.position + new Vector3(0f, 0f, GUILib.getLayerZPos(GUIDepthLayer.fakePuzzleGem)), direction, length);
        }
        a.Flash();
        // Storing the arrow in arrowT lets DestroyObjects remove it at the next step.
        arrowT = a.transform;
        arrowT.localScale = new Vector3(6.25f * 0.001f, 6.25f * 0.001f, 6.25f * 0.001f);
    }

    /// <summary>
    /// Collapses part of the arrow's tail by copying vertices from further back over the last 14,
    /// so the mesh needs at least 20 vertices. The edit goes to sharedMesh, so every renderer using
    /// that mesh shows it.
    /// </summary>
    protected void ChangeToSmallerLTail()
    {
        Mesh m = arrowT.GetComponent<MeshFilter>().sharedMesh;
        Vector3[] v = m.vertices;
        v[v.Length - 1] = v[v.Length - 16 + 1];
        v[v.Length - 2] = v[v.Length - 16];
        v[v.Length - 3] = v[v.Length - 19];
        v[v.Length - 5] = v[v.Length - 19];
        v[v.Length - 7] = v[v.Length - 19];
        v[v.Length - 9] = v[v.Length - 19];
        v[v.Length - 11] = v[v.Length - 19];
        v[v.Length - 13] = v[v.Length - 19];
        v[v.Length - 4] = v[v.Length - 20];
        v[v.Length - 6] = v[v.Length - 20];
        v[v.Length - 8] = v[v.Length - 20];
        v[v.Length - 10] = v[v.Length - 20];
        v[v.Length - 12] = v[v.Length - 20];
        v[v.Length - 14] = v[v.Length - 20];
        m.vertices = v;
    }

    /// <summary>
    /// The follow-up coroutine runs on CoroutineControl's instance, so it keeps running after this
    /// tutorial object is destroyed.
    /// </summary>
    protected void SlowDown(float timeScale = 0.5f, float returnTime = 0.4f)
    {
        Time.timeScale = timeScale;
        CoroutineControl.instance.StartCoroutine(Lib.TimeScale(returnTime, 1.0f));
    }

    protected IEnumerator DelaySlowDown(float delayTime, float timeScale = 0.5f, float returnTime = 0.4f)
    {
        // WaitForSeconds counts scaled time, so a timeScale already in effect stretches or shrinks
        // this delay.
        yield return new WaitForSeconds(delayTime);
        Time.timeScale = timeScale;
        CoroutineControl.instance.StartCoroutine(Lib.TimeScale(returnTime, 1.0f));
    }
}

public class AudioTester : MonoBehaviour
{
}

/// <summary>
/// Plays the upgrade-success sound on start and destroys its own GameObject 3 seconds later. End is
/// called by name through Invoke, so renaming it breaks the timer.
/// </summary>
public class Floor_NewItem_Animation : MonoBehaviour
{
    void Start()
    {
        AudioController.sfx.Play(TOS.SfxId.MONSTER_UPGRADE_SUCCESS);
        Invoke("End", 3f);
    }

    void End()
    {
        GameObject.Destroy(gameObject);
    }
}

/// <summary>
/// On low-end devices, stops, clears and hides this object's ParticleSystem and deactivates the
/// object; on other devices it does nothing.
/// </summary>
public class NoPsInLowEnd : MonoBehaviour
{
    private ParticleSystem _ps;
    void Awake()
    {
        // _ps stays null when no ParticleSystem is attached, and Start then skips its work.
        if (null == _ps)
        {
            _ps = gameObject.GetComponent<ParticleSystem>();
        }
    }

    void Start()
    {
        if (null != _ps && SystemInformation.IsLowEndDevice)
        {
            _ps.playOnAwake = false;
            _ps.emissionRate = 0;
            _ps.loop = false;
            _ps.enableEmission = false;
            _ps.Clear();
            _ps.renderer.enabled = false;
            _ps.gameObject.SetActive(false);
        }
    }
}

/// <summary>
/// Moves mainContainer_T up and down between 0 and 20 units, 2 s each way, with its particles
/// stopped. Setup adds the item's icon, tints the particles by item id and starts them again. pss
/// and psForColorize must be assigned, since both are iterated.
/// </summary>
public class StoryItem_Animation : MonoBehaviour
{
    public Transform mainContainer_T;
    public Transform menuIconContainer_T;
    private MenuIcon menuIcon;
    public ParticleSystem[] pss = null;
    public ParticleSystem[] psForColorize = null;

    void Awake()
    {
        foreach (ParticleSystem ps in pss)
        {
            ps.Clear();
            ps.Stop();
        }

        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "looptype", iTween.LoopType.pingPong,
             "time", 2f, "onupdate",
             (System.Action<object>)(newVal =>
             {
                 float newValue = (float)newVal * 20f;
                 mainContainer_T.transform.localPosition = new Vector3(0, newValue, 0);
             })));
    }

    public void Setup(int itemId)
    {
        menuIcon = MenuIcon.Create(MenuIcon.ItemId2Type(itemId), menuIconContainer_T);
        menuIcon.transform.localScale = new Vector3(1f, 1f, 1f);
        Color particleColor = new Color(1, 1, 1, 1);
        // Ids outside 1 to 12 keep the default white.
        switch (itemId)
        {
            case 1:
            case 2:
                particleColor = new Color(1f, 0.458f, 0.294f, 1f);
                break;
            case 3:
            case 4:
            case 8:
                particleColor = new Color(1f, 0.392f, 1f, 1f);
                break;
            case 5:
            case 6:
            case 7:
                particleColor = new Color(1f, 0.862f, 0.294f, 1f);
                break;
            case 9:
            case 10:
                particleColor = new Color(0.588f, 1f, 0.392f, 1f);
                break;
            case 11:
            case 12:
                particleColor = new Color(0.403f, 1f, 0.925f, 1f);
                break;
        }
        foreach (ParticleSystem item in psForColorize)
        {
            item.startColor = particleColor;
        }
        foreach (ParticleSystem ps in pss)
        {
            ps.Clear();
            ps.Play();
        }
    }
}
