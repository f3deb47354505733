/*
 * Base for boss features that act once, before the player can move. Activate does nothing if a
 * battle phase is already running. Otherwise it subscribes to battle-zone entry and
 * enemy-appeared, and lays a full-screen button with its renderer removed over the GUI. On entry,
 * if the enemy has not yet attacked, a coroutine waits for the block mask to clear and the enemy
 * to appear. It then runs the subclass's EnterBattleZoneFunction, which must end by calling
 * ReturnControlToPlayer. The attacked flag is saved and loaded.
 */
using UnityEngine;
using System.Collections;

public abstract class PreEmptive_EA : EnemyAttribute
{
    protected EnemyInstance _enemyInstance;

    protected int alreadyAttacked;
    GameObject blockGO;
    bool enemyAppeared;

    protected PreEmptive_EA()
    {
    }

    public override void Activate(EnemyInstance enemyInstance)
    {	
		if(Labyrinth.isDuringBattlePhase)	return;
		
        _enemyInstance=enemyInstance;

        //死亡時
        _enemyInstance.dieEvent += DeActivate;
        SkillInstance.exitGameplayEvent += DeActivate;

        SkillInstance.enterBattleZoneEvent += EnterBattleZoneFunc;
		SkillInstance.enemyAppearedEvent += EnemyAppearedFunc;

		AddBlock();  //擋住畫面
        SecondActivate(enemyInstance);
    }

    protected abstract void SecondActivate(EnemyInstance enemyInstance);

    public void DeActivate()
    {
		if(_enemyInstance.mData.haveEvolution) return;
		
        SkillInstance.enterBattleZoneEvent -= EnterBattleZoneFunc;
		SkillInstance.enemyAppearedEvent -= EnemyAppearedFunc;

		SecondDeActivate();
    }

    protected virtual void SecondDeActivate()
    {

    }

    protected virtual void EnterBattleZoneFunc()
    {
        // If the action was already done, for example according to loaded data, the blocker is
        // simply removed.
        if(alreadyAttacked==0)
            CoroutineControl.instance.StartCoroutine(CheckCanEnterBattleZone());
        else
            GameObject.Destroy(blockGO);

        SkillInstance.enterBattleZoneEvent -= EnterBattleZoneFunc;
    }
	
	void EnemyAppearedFunc()
	{
		enemyAppeared=true;
		SkillInstance.enemyAppearedEvent-=EnemyAppearedFunc;
	}
	
	System.Collections.IEnumerator CheckCanEnterBattleZone()
	{
		// Polls every 0.05 seconds until both conditions hold.
		while(GUILibObject.blockControlMaskC.enabled || !enemyAppeared)
			yield return new WaitForSeconds(0.05f);
		
        EnterBattleZoneFunction();
    }

    protected abstract void EnterBattleZoneFunction();

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // Writes a marker of 1, then the flag. Load reads the flag from index 0 of the array it
        // receives, and treats null as not yet attacked.
        saveArray[saveArrayCounter++]=1;
        saveArray[saveArrayCounter++]=alreadyAttacked;
    }

    public override void Load(int[] saveArray)
    {
        if(saveArray==null)
            alreadyAttacked=0;
        else
            alreadyAttacked=saveArray[0];
    }

	void AddBlock()
	{
        GUILibObject.currentGUILayer=10;
        GUILib.addButton(-0.05f, - 0.05f, 1.1f, 1.1f, null, null, null, null);
        blockGO=GUILibObject.tmpGO;
        // Removing the renderer leaves the button active but invisible.
        GameObject.Destroy(blockGO.renderer);
    }

    protected void ReturnControlToPlayer()
    {
		// Marks the action as done so it is skipped on later entries, and lifts the input blocker.
		alreadyAttacked=1;
		GameObject.Destroy(blockGO);
	}
}
