/*
 * Drives a tutorial's dialog sequence from battle-zone events: step picks the branch of
 * showTutorial, and two counters track the dialogs left before and after the boss. By default,
 * step 0 hooks _BeforeBoss onto zone entry. In the last zone that blocks controls and shows the
 * before-boss dialogs. When they run out, _AfterBoss is hooked onto the zone-end event; it holds
 * the zone open, shows the after-boss dialogs, then ends the zone and destroys the object. With
 * isDisplayInFirstWave set, only before-boss dialogs run, and only in zone 1 or earlier.
 */
using UnityEngine;

public class BossTutorial : Tutorial
{
    protected int numDialogBeforeBoss;
    protected int numDialogAfterBoss;
    private bool isDisplayInFirstWave;

    /// <summary>
    /// Cleared once the before-boss dialogs are used up; after that, showTutorial calls past step 2
    /// take the after-boss branch.
    /// </summary>
    private bool isBeforeBoss = true;

    private void Awake()
    {
        instance = this;
		enabled = false;
        step = 0;
    }
    
    public void Set(int numDialogBeforeBoss, int numDialogAfterBoss, string[] helpString,bool isDisplayInFirstWave = false)
    {
        this.numDialogBeforeBoss = numDialogBeforeBoss;
        this.numDialogAfterBoss = numDialogAfterBoss;
        this.helpStrings = helpString;
        this.isDisplayInFirstWave = isDisplayInFirstWave;
    }
    
    protected void _BeforeBoss()
    {
        // Runs on every zone entry but acts only in the last zone (index equal to
        // totalBattleZone), in normal game state and outside a restore.
        if (Labyrinth.currentBattleZoneIndex == Labyrinth.totalBattleZone && RestoreGameplay.gameState == 0 && !RestoreGameplay.isRestoring)//Is meet boss, game state  is normal, not in restoring.
        {
            if (numDialogBeforeBoss > 0)
            {
                showTutorial();
            }
            else
            {
                // With no before-boss dialogs, go straight to the after-boss phase; step 1000
                // keeps showTutorial out of the step 0, 1 and 2 branches.
                isBeforeBoss = false;
                step = 1000;
                SkillInstance.endBattleZoneEvent += this._AfterBoss;
            }
        }
    }
    protected void _AfterBoss(ref bool skipEndBattleZone)
    {
        // Holds off the normal zone end; the last after-boss call runs EndBattleZone itself.
        skipEndBattleZone = true;
        ++step;
        showTutorial();
    }
    public override void showTutorial()
    {
        if (isDisplayInFirstWave)
        {
            if (Labyrinth.currentBattleZoneIndex > 1)
                return;
            if (step == 0)
            {
                GUILibObject.blockControlMaskC.enabled = true;
                SkillInstance.enterBattleZoneEvent += this.showTutorial;
                ++step;
            }
            else if (step == 1)
            {
                SkillInstance.enterBattleZoneEvent -= this.showTutorial;
                CoroutineControl.instance.StartCoroutine(NextStep(0.1f));
            }
            else
            {
                RestoreGameplay.EnableMenu();
                --numDialogBeforeBoss;
                if (numDialogBeforeBoss >= 0)
                {
                    ShowDialogWithPossibleIcon();
                }
                else
                {
                    DestroyObjects(true);
                    GUILibObject.blockControlMaskC.enabled = false;
                    RestoreGameplay.DisableMenu();
                }
            }
        }
        else if (step == 0)
        {
            SkillInstance.enterBattleZoneEvent += this._BeforeBoss;
            ++step;
        }
        else if (step == 1)
        {
            GUILibObject.blockControlMaskC.enabled = true;
            CoroutineControl.instance.StartCoroutine(NextStep(1f));
        }
        else if (step == 2)
        {
            RestoreGameplay.EnableMenu();
            --numDialogBeforeBoss;
            if (numDialogBeforeBoss >= 0)
            {
                ShowDialogWithPossibleIcon();
            }
        }
        else if (isBeforeBoss)
        {
            // Each call uses one dialog. With numDialogBeforeBoss = 2, the counter goes to 1 and
            // then 0 with a dialog each, and the third call reaches -1 and closes the phase.
            --numDialogBeforeBoss;
            if (numDialogBeforeBoss >= 0)
            {
                ShowDialogWithPossibleIcon();
            }
            else
            {
                isBeforeBoss = false;
                DestroyObjects(true);
                GUILibObject.blockControlMaskC.enabled = false;
                SkillInstance.endBattleZoneEvent += this._AfterBoss;
                RestoreGameplay.DisableMenu();
            }
        }
        else
        {
            // Only when the mask is off, as the before-boss wrap-up leaves it, does this re-block
            // controls and enable the menu; later calls skip it.
            if (!GUILibObject.blockControlMaskC.enabled)
            {
                GUILibObject.blockControlMaskC.enabled = true;
                RestoreGameplay.EnableMenu();
            }
            --numDialogAfterBoss;
            if (numDialogAfterBoss >= 0)
            {
                ShowDialogWithPossibleIcon();
            }
            else
            {
                GUILibObject.blockControlMaskC.enabled = false;
                DestroyObjects(true);
                Destroy(this.gameObject);
                Labyrinth.instance.EndBattleZone();
            }
        }
    }
}
