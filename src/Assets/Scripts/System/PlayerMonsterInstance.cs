/*
 * Builds and animates one player monster's battle icon. Init creates the icon and layers a border
 * glow, an attack flash and a power number on it, all parented to myT so they move together.
 * Update runs only while something is animating, and every method that starts an animation sets
 * enabled back to true. Power is added to mData.mAimPower and counted up on the number; EndAttack
 * returns it and zeroes it. Cooldowns tick in UpdateRound, ReadyTheSkill lifts the icon, a tap
 * opens a dialog through UseTheSkill, and ActivateSkill runs SkillSeperate, which ends with
 * EndUseSkill lowering the icon. Monsters listed in OverrideMonsterData use parallel per-skill
 * cooldown arrays instead of mData's round counter.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PlayerMonsterInstance : MonoBehaviour
{
	/// <summary>
	/// Scale applied to the tk2d sprites so they fit the button area created in Init.
	/// </summary>
	public const float iconWidth = 0.00625f; //tk2d icon

	public bool haveExtraAttack;
	public int extraAttackElement;
	public bool isExtraAttackAll;
	public float extraAttackDamage;

	public CardIcon cardIcon;
	/// <summary>
	/// Dialog sub-view index of the highlighted entry. Skills and spacers alternate, so it is 0 or
	/// 2 in the two-skill dialog and 2*i for override skill i.
	/// </summary>
	private int currentSelectedActiveSkill;
	public ActiveSkill activeSkill;
	public static GamePlay gamePlay;
	public PlayerMonsterData mData;
	public Texture2D mFace;
	public JText mText;


	public Renderer myR;
	public Transform myT;
	private Transform borderEffectT;
	public GameObject borderEffectGO;

	public PlayerIconAttackMatControl attackEffect;


	public Color mColor;
	public bool isReadying;
	/// <summary>
	/// isReadying, isBacking and isLeadering select the face motion run in Update. While none is
	/// set and the number is idle, Update disables the component.
	/// </summary>
	public bool isBacking;
	public bool isLeadering;

	public bool isUseCutIn;

	private bool jumping;
	/// <summary>
	/// Counting speed of the power number in units per second, set in JumpDigital.
	/// </summary>
	private float jumpIncrease;
	public float jumpFactor;
	
	public float verVel;
	/// <summary>
	/// Time after launch before UpdateFaceJump may land the icon, so that a rise starting below the
	/// target height does not end at once.
	/// </summary>
	private float aimFlyingTime;
	public float aimFaceHeight;
	/// <summary>
	/// Resting y of the icon, recorded in Init and used as the landing height when backing down.
	/// </summary>
	private float oFaceHeight;
	
	private float oTextHeight;
	public float oTextScale;
	private float gravity = -12.0f;
	
	private float countFlying;

	public int _team;
	public int arrayIndex;


	public float jumpHeight = 0.4f;
	public float jumpScale = 0.8f;

	/// <summary>
	/// Per-instance gate checked in UseTheSkill together with the global game state.
	/// </summary>
	public bool canUseSkill = true;
	/// <summary>
	/// Filled in by UseTheSkill and read by the button builders, so it must be set before those
	/// builders are called.
	/// </summary>
	private bool canUseNormalActiveSkill;
	private bool canUseStrongActiveSkill;
	/// <summary>
	/// Static, so it is shared by every icon. It is cleared when the ready sound plays.
	/// </summary>
	public static bool notblockReadySkillSound = true;

	/// <summary>
	/// These five arrays are parallel and share one length. They are created only for monsters
	/// listed in OverrideMonsterData and stay null otherwise, which selects the single-counter path
	/// throughout.
	/// </summary>
	public ActiveSkill[] overrideActiveSkills;
	public NormalSkill[] overrideNormalSkills;
	public int[] overrideActiveSkillCD;
	public int[] overrideActiveSkillTotalCD;
	public SwitchObj[] overrideSkillCDHint;

	public int activeSkillID;

	public Transform onOffActiveSkillT;

	private Transform infoBox;
	public static bool displayInfoStarted = false;
	public static float playerDamageTextJumpTime = 0.46f;

	/// <summary>
	/// Raised at the end of SkillSeperate, after the skill has activated and the icon has been told
	/// to settle.
	/// </summary>
	public event VoidDelegate endUseSkillEvent;

	public void Destroy()
	{
		this.enabled = false;
		Destroy(mText.gameObject);
		Destroy(myT.gameObject);
	}

	/// <summary>
	/// Returns the number of slots the icon occupies: the low four bits of overridePic, or 1 for a
	/// normal card icon.
	/// </summary>
	public int Init(PlayerMonsterData thePlayerMonster, int teamID, int startPos)
	{
		canUseSkill = true;
		_team = teamID;
		mData = thePlayerMonster;
		mData.playerMonsterInstance = this;
		// Element colour with each RGB channel raised by 0.1.
		mColor = Element.ELEMENTCOLOR [mData.mElement] + new Color(0.1f,0.1f,0.1f,1.0f);
		DetermineSelf();
		
		// An id of 0 becomes 1 before it is used for the card icon, the override lookup and the
		// cut-in match.
		if(mData.id == 0)
			mData.id = 1;
		// The GUILib creation calls take the current layer value, so each layer is set just before
		// the part drawn on it: icon -7, border -6, attack flash -5.
		GUILibObject.currentGUILayer = -7;

		// Team 5 always uses slot 5, whatever position is passed.
		if(_team == 5)
		{
			startPos = 5;
		}

		if(thePlayerMonster.overridePic != 0)
		{
			//子方塊大小
			int quantity = thePlayerMonster.overridePic & 0xf;
			// x = 0.16517857*startPos + 0.00892857 steps the icon across slots. A multi-slot icon
			// widens to 0.16517857*quantity - 0.00892857; for example 2 slots give 0.32142857.
			Transform childButtonT = GUILib.addButtonM(0.16517857f * startPos + 0.00892857f, 0.30944002f, 0.16517857f * quantity - 0.00892857f, 0.15625f * GUILibObject.widthToHeight,
				MaterialLib.playerMonsterMat[teamID],
				StartDisplayInfo, UseTheSkill, DisplayInfo);
			// The button keeps only its collider and input callbacks, and the loaded prefab
			// supplies the visuals.
			Destroy(childButtonT.GetComponent<Renderer>());

			GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("MonsterIconResources/" + thePlayerMonster.overridePic.ToString()));
			myT = go.transform;
			myT.position = childButtonT.position;
			myR = go.GetComponent<Renderer>();

			// Parenting the button under the prefab makes the face jump carry the collider with
			// it.
			childButtonT.parent = myT;

			//hard code the override skills
			//skill CD effect
			int overrideIndex = OverrideMonsterData.monsterID.IndexOf(mData.id);

			if(overrideIndex != -1)
			{
				overrideNormalSkills = OverrideMonsterData.normalSkills[overrideIndex];
				overrideActiveSkills = new ActiveSkill[overrideNormalSkills.Length];
				overrideActiveSkillCD = new int[overrideNormalSkills.Length];
				overrideActiveSkillTotalCD  = new int[overrideNormalSkills.Length];
				overrideSkillCDHint = new SwitchObj[overrideNormalSkills.Length];

				Bounds bounds = childButtonT.GetComponent<Collider>().bounds;
				Vector3 iconpNE = bounds.max;

				for(int i = 0; i < overrideActiveSkills.Length; i++)
				{
					// Every override slot gets a fresh instance from factory entry 1.
					overrideActiveSkills[i] = ActiveSkill.initActiveSkill[1].Invoke();

					//assumes not using the skill
					overrideNormalSkills[i] = thePlayerMonster.mActiveSkill;

					// Every slot starts on its full cooldown, so nothing is ready at the start.
					overrideActiveSkillCD[i] = overrideActiveSkillTotalCD[i] = overrideNormalSkills[i].cooldown;

					overrideSkillCDHint[i] = ((GameObject)GameObject.Instantiate(Resources.Load("SkillResources/FireSkillCDHint"))).GetComponent<SwitchObj>();
						// Hints are laid out right to left from the collider's top-right corner in
						// 0.26 steps. With 2 skills, skill 0 sits at max.x - 0.41 and skill 1 at
						// max.x - 0.15.
						overrideSkillCDHint[i].transform.position = new Vector3(iconpNE.x - 0.02f - 0.26f * (overrideActiveSkills.Length - i) + 0.13f, iconpNE.y - 0.13f, GUILib.getLayerZPos(GUIDepthLayer.playerFaceEffect1));
						overrideSkillCDHint[i].transform.parent = childButtonT;
				}
			}
		}
		else
		{
			// Normal path: a one-slot button whose own renderer is removed and replaced by a card
			// icon sprite.
			myT = GUILib.addButtonM(0.16517857f * startPos + 0.00892857f, 0.30944002f, 0.15625f, null, StartDisplayInfo, UseTheSkill, DisplayInfo);
			Destroy(myT.GetComponent<Renderer>());

			//change to use card icon
			cardIcon = CardIcon.Create(mData.id, myT);
			// myR now points at the sprite renderer, so DetermineSelf hides the visible sprite.
			myR = cardIcon.tk2dIcon_Sprite.renderer;
			cardIcon.tk2dIcon_Sprite.transform.parent = cardIcon.transform;
			cardIcon.tk2dIcon_Sprite.transform.localPosition = new Vector3(0,0,0);
			cardIcon.tk2dIcon_Sprite.transform.localScale = new Vector3(iconWidth,iconWidth,1);
			// Recentres the sprite's mesh so that scaling and positioning work around the button
			// centre.
			ModifyMesh.ChangePivotPoint (cardIcon.tk2dIcon_Sprite.GetComponent<MeshFilter> ().mesh, TextAnchor.MiddleCenter, false);
		}

		// The rest height and the landing target both start at the icon's created height.
		oFaceHeight = aimFaceHeight = myT.position.y;

		GUILibObject.currentGUILayer = -6;

		borderEffectT = GUILib.addPic(0.16517857f * startPos + 0.00892857f, 0.30944002f, 0.15625f, 
			MaterialLib.instance.canUseActiveSkillIndicator_Mat,
			new Float4(0,0,1,1));
		// The border object is read back from GUILibObject.tmpGO immediately, because the next
		// creation call overwrites that static field.
		borderEffectGO = GUILibObject.tmpGO;
		borderEffectGO.SetActive(false);

		borderEffectT.parent = myT;

		GUILibObject.currentGUILayer = -5;

		GUILib.addPic(0.16517857f * startPos + 0.00892857f, 0.30944002f, 0.15625f, 
			MaterialLib.instance.playerIconAttack_Mat,
			new Float4(0,0,1,1));

		// attackEffect is wired to the material of the quad just created, which is read from
		// CreateRect.tmpR before anything else is created.
		attackEffect = GUILibObject.tmpGO.AddComponent<PlayerIconAttackMatControl>().Init(CreateRect.tmpR.material);

		GUILibObject.tmpT.parent = myT;
		
		// The "0000" text is a placeholder. The number stays hidden until GainPower or JumpDigital
		// shows it.
		GUILib.addJText(0.16517857f * startPos + 0.00892857f, 0.30944002f,
			0.15625f,
			"0000", //原始文字 
			0.03f,
			TextAnchor.MiddleCenter
			);
		mText = GUILibObject.tmpJText;
		mText.myR.enabled = false;
		mText.fixedColor = mData.mElement;
		mText.myT.parent = myT;

		// The text is pulled to z -0.5 so it draws in front of the icon. Its height and scale are
		// stored as the rest values for the counting animation.
		mText.myT.position = new Vector3(myT.position.x, myT.position.y, -0.5f);
		oTextHeight = mText.myT.position.y ;
		oTextScale = mText.myT.localScale.x;

		// Linear search; one match is enough to enable the cut-in effect in SkillSeperate.
		int[] cutInMonster = Labyrinth.instance.GetCutInMonsterID();
		for(int i = 0; i < cutInMonster.Length; i++)
		{
			if(cutInMonster[i] == mData.id)
			{
				isUseCutIn = true;
				break;
			}
		}

		if(thePlayerMonster.overridePic != 0)
		{
			return thePlayerMonster.overridePic & 0xf;
		}
		return 1;


	}



	/// <summary>
	/// Needs cardIcon, which is created only when overridePic is 0.
	/// </summary>
	public void SetBorder(int element)
	{
		cardIcon.SetFakeBorder((Element.ID)element);
		cardIcon.fakeBorder_Sprite.transform.parent = cardIcon.transform;
		cardIcon.fakeBorder_Sprite.transform.localPosition = new Vector3(0f, 0f, -0.1f);
		cardIcon.fakeBorder_Sprite.transform.localScale = new Vector3(iconWidth,iconWidth,1);
		ModifyMesh.ChangePivotPoint (cardIcon.fakeBorder_Sprite.GetComponent<MeshFilter> ().mesh, TextAnchor.MiddleCenter, false);
	}

	/// <summary>
	/// Returns false and does nothing when data is present. Otherwise it disables the component and
	/// hides the icon and the number.
	/// </summary>
	public bool DetermineSelf()
	{
		if(mData != null)
			return false;
		
		this.enabled = false;

		myR.enabled = false;
		mText.myR.enabled = false;
		
		return true;
	}



	/// <summary>
	/// Adds power scaled by the monster's attack to the target. For example, power 2 with mAttack
	/// 300 adds 600. The count-up then restarts from the current shown value.
	/// </summary>
	public void GainPower(float power)
	{
		mText.myR.enabled = true;
		mData.mAimPower += power * mData.mAttack;
		JumpDigital();
	}



	/// <summary>
	/// Multiplies the target by (1 + power): a target of 500 with power 0.25 becomes 625. It is
	/// ignored until some power has been shown. Update notices the new gap and starts another
	/// count-up.
	/// </summary>
	public void GainCombo(float power)
	{
		if(mData.mCurrentPower == 0)
			return;
		mData.mAimPower += mData.mAimPower * power;
	}

	/// <summary>
	/// Moves with the old velocity, then applies gravity. Landing is checked only after
	/// aimFlyingTime, the time to the top of the arc, so the icon cannot stop while still rising.
	/// </summary>
	public void UpdateFaceJump(float dT)
	{
		countFlying += dT;
		
		float testHeight = myT.position.y + verVel * dT;
		myT.position = new Vector3(myT.position.x, testHeight, myT.position.z);
		verVel += gravity * dT;
		
		if(countFlying > aimFlyingTime)
			if(myT.position.y < aimFaceHeight)
				EndFaceJump();
		
	}

	/// <summary>
	/// Ends both the ready lift and the leader flash. The icon snaps to aimFaceHeight, which
	/// ReadyTheSkill sets 0.05 above rest.
	/// </summary>
	public void EndFaceJump()
	{
		myT.position = new Vector3(myT.position.x, aimFaceHeight, myT.position.z);
		
		isLeadering = isReadying = false;
	}

	/// <summary>
	/// Starts from the current raised position with verVel reset to 0 by ResetSkill or EndUseSkill,
	/// and falls until it passes the rest height.
	/// </summary>
	public void UpdateFaceBacking(float dT)
	{
		verVel += gravity * dT;
		
		float testHeight = myT.position.y + verVel * dT;
		myT.position = new Vector3(myT.position.x, testHeight, myT.position.z);
		
		if(testHeight < oFaceHeight)
			EndFaceBacking();
		
	}

	public void EndFaceBacking()
	{		
		isBacking = false;
		myT.position = new Vector3(myT.position.x, oFaceHeight, myT.position.z);
	}

	/// <summary>
	/// Called once per round.
	/// </summary>
	public void UpdateRound()
	{
		if(overrideActiveSkills != null)
		{
			// haveReady marks a skill already at 0. haveCD marks a skill that reached 0 in this
			// call.
			bool haveCD = false;
			bool haveReady = false;

			for(int i = 0; i < overrideActiveSkillCD.Length; i++)
			{
				if(overrideActiveSkillCD[i] == 0)
				{
					haveReady = true;
					// A skill at 0 is not decremented, so its cooldown never goes below zero.
					continue;
				}

				overrideActiveSkillCD[i]--;

				if(overrideActiveSkillCD[i] == 0)
				{
					haveCD = true;

					SetCanUseSkillEffect(i, true);

					// Because the flag is static and is cleared here, only the first icon to
					// become ready while it is set plays the sound.
					if(notblockReadySkillSound)
					{
						notblockReadySkillSound = false;
						AudioController.sfx.Play(Sound1.instance.mitigateDefenceEachRound);
					}
				}
			}

			// The icon lifts only when this round made the first skill ready. If one was already
			// ready, the icon is already up.
			if(haveCD && !haveReady)
			{
				ReadyTheSkill();
			}
			// Override monsters never use mData's round counter.
			return;
		}


		// A count of 0 means the skill is already ready, so nothing repeats. For example, a count
		// of 3 becomes ready on the third call.
		if(mData.currentActiveSkillRound == 0)
			return;
		
		mData.currentActiveSkillRound--;
		
		if(mData.currentActiveSkillRound == 0)
		{
			ReadyTheSkill();
			borderEffectGO.SetActive(true);		
			
			//new border effect trigger
			if(notblockReadySkillSound)
			{
				notblockReadySkillSound = false;
				AudioController.sfx.Play(Sound1.instance.mitigateDefenceEachRound);
			}
		}		
	}

	/// <summary>
	/// The power is truncated to int. Both current and target are zeroed so the next attack counts
	/// up from 0, and the number is hidden half a second later.
	/// </summary>
	public int EndAttack()
	{
		CoroutineControl.instance.StartCoroutine(DisablePlayerAttackText(0.5f));

		int result = (int)mData.mAimPower;

		//next time start from this
		mData.mCurrentPower = 0f;
		mData.mAimPower = 0;
		
		return result;
	}

	public IEnumerator DisablePlayerAttackText(float time)
	{
		yield return new WaitForSeconds(time);

		mText.myR.enabled = false;
	}

	public void UseTheSkill(Transform t)
	{
		// Resets the shared dialog selection to the first sub-view before any dialog reads it.
		Game.runtimeData.dialogLinearSubViewIndex = 0;

		// Any failed check makes the tap do nothing.
		if(RestoreGameplay.gameState == 0 &&
		   Labyrinth.canUseSkill == 0 && canUseSkill) //Seal
		{
			if(overrideActiveSkills != null)
			{
				//search for the cd active skill

				bool haveCD = false;

				for(int i = 0; i < overrideActiveSkills.Length; i++)
				{
					if(overrideActiveSkillCD[i] == 0)
					{
						haveCD = true;
						break;
					}
				}

				// Nothing is off cooldown, so the tap plays the block sound and shows a prompt.
				if(!haveCD)
				{
					AudioController.sfx.Play(TOS.SfxId.MENUITEM_BLOCK);
					PromptDialogCannotUseSkill(Locale.t("LABEL_TC_112"));
					return;
				}


				//do the dialog reading skill cd
				
				bool[] canUse = new bool[overrideActiveSkills.Length];

				int firstSkillCanUse = -1;

				for(int i = 0; i < overrideActiveSkills.Length; i++)
				{
					// A skill is offered as usable only if it is off cooldown and its own
					// CheckCanUse passes.
					canUse[i] = overrideActiveSkillCD[i] == 0 && overrideActiveSkills[i].CheckCanUse();

					if(firstSkillCanUse == -1 && canUse[i])
					{
						firstSkillCanUse = i;
					}
				}

				// The index is doubled because a spacer follows each skill. If no skill is usable,
				// firstSkillCanUse stays -1, this becomes -2, and no entry is drawn selected.
				currentSelectedActiveSkill = firstSkillCanUse * 2;

				RestoreGameplay.EnableMenu();
				ActiveSkillInfoBox.dialogBoxItem.Disable();
				// skillState is cleared while the dialog is open. CancelSkill sets it back.
				mData.skillState = false;
				
				DialogBuilder dialogBuilder = new DialogBuilder();

				for(int i = 0; i < overrideActiveSkills.Length; i++)
				{
					dialogBuilder.AddLinearSubView_V(CreateSkillButton(i==firstSkillCanUse, canUse[i], overrideNormalSkills[i], overrideActiveSkills[i]), 
						SwitchButton, i==firstSkillCanUse, true, false == canUse[i]);
					// Spacers go only between entries, which keeps skill i at sub-view 2*i.
					if(i != overrideActiveSkills.Length - 1)
					{
						GameObject spacer = new GameObject();
						spacer.AddComponent<BoxCollider>().size = new Vector3(10f, 10f, 10f);
						dialogBuilder.AddLinearSubView_V(spacer, null, false);
					}
				}
				
				dialogBuilder.AddButton(Locale.t("LABEL_OK"), ActivateSkill);
				dialogBuilder.AddButton(Locale.t("LABEL_CANCEL"), CancelSkill);
				dialogBuilder.Show();
			}
			else if(mData.skillState && activeSkill != null)
			{
				if(mData.HaveSecondNormalSkillAndSetTheSkill())
				{
					canUseNormalActiveSkill = activeSkill.CheckCanUse();
					canUseStrongActiveSkill = false;
					
					if(mData.secondActiveSkill != null)
					{
						canUseStrongActiveSkill = mData.secondActiveSkill.CheckCanUse();
					}
					
					// Both the strong and the normal skill fail their checks, so a prompt is shown
					// instead of the dialog.
					if(false == (canUseStrongActiveSkill || canUseNormalActiveSkill))
					{
						AudioController.sfx.Play(TOS.SfxId.MENUITEM_BLOCK);
						PromptDialogCannotUseSkill(Locale.t("LABEL_TC_112"));
						return;
					}
					
					RestoreGameplay.EnableMenu();
					ActiveSkillInfoBox.dialogBoxItem.Disable();
					mData.skillState = false;
					
					DialogBuilder dialogBuilder = new DialogBuilder();
					// Layout: strong skill at sub-view 0, spacer at 1, normal skill at 2.
					// ActivateSkill treats index 0 as the second skill and any other index as the
					// normal one.
					dialogBuilder.AddLinearSubView_V(CreateStrongSkillButton(canUseStrongActiveSkill), 
					                                 SwitchButton, canUseStrongActiveSkill, true, false == canUseStrongActiveSkill);
					GameObject spacer = new GameObject();
					spacer.AddComponent<BoxCollider>().size = new Vector3(10f,10f,10f);
					dialogBuilder.AddLinearSubView_V(spacer, null, false, false);
					dialogBuilder.AddLinearSubView_V(CreateWeekSkillButton(false == canUseStrongActiveSkill && canUseNormalActiveSkill),
					                                 SwitchButton, false == canUseStrongActiveSkill && canUseNormalActiveSkill, true, false == canUseNormalActiveSkill);
					
					dialogBuilder.AddButton(Locale.t("LABEL_OK"), ActivateSkill);
					dialogBuilder.AddButton(Locale.t("LABEL_CANCEL"), CancelSkill);
					dialogBuilder.Show();

					// The strong skill is pre-selected when usable; otherwise sub-view 2 is.
					if(canUseStrongActiveSkill)
					{
						currentSelectedActiveSkill = 0;
					}
					else
					{
						currentSelectedActiveSkill = 2;
					}
				}
				else
				{				
					if(activeSkill.CheckCanUse())
					{					
						if(Game.Config.skillConfirmOn)
						{				
							RestoreGameplay.EnableMenu();
							ActiveSkillInfoBox.dialogBoxItem.Disable();
							mData.skillState = false;
							
							DialogBuilder dialogBuilder = new DialogBuilder();
							dialogBuilder.SetMessage(mData.mActiveSkill.GetGameplayDescription(activeSkill.GetOverrideDescNum()));
							dialogBuilder.AddButton(Locale.t("LABEL_OK"), ActivateSkill);
							dialogBuilder.AddButton(Locale.t("LABEL_CANCEL"), CancelSkill);
							dialogBuilder.Show();
							// Index 1 sends ActivateSkill down its single-skill branch, which
							// takes any index other than 0.
							Game.runtimeData.dialogLinearSubViewIndex = 1;
						}
						else
						{
							//don't need to think which one is selected

							Game.runtimeData.dialogLinearSubViewIndex = 1; //target the single skill
							ActivateSkill();
						}
						
					}
					else
					{
						AudioController.sfx.Play(TOS.SfxId.MENUITEM_BLOCK);			
						PromptDialogCannotUseSkill(Locale.t("LABEL_TC_112"));
					}
				}
			}
			else
			{
				// The skill is not ready yet. The prompt fills "@num" with the rounds still
				// remaining.
				PromptDialogCannotUseSkill(Locale.t("LABEL_TC_111", "@num", mData.currentActiveSkillRound));
			}
		}
	}



	/// <summary>
	/// An empty message falls back to the description of the monster's active skill, which requires
	/// activeSkill to be set. OK closes the menu after 0.2 seconds.
	/// </summary>
	private DialogBuilder PromptDialogCannotUseSkill(string title,string message ="")
	{
		if(message == string.Empty)
			message = mData.mActiveSkill.GetGameplayDescription(activeSkill.GetOverrideDescNum());
		
		RestoreGameplay.EnableMenu();
		DialogBuilder dialogBuilder = new DialogBuilder("<color=yellow>" + title + "</Color>",message);
		dialogBuilder.AddButton(Locale.t("LABEL_OK"), () => CoroutineControl.instance.StartCoroutine(RestoreGameplay.DisableMenu(0.2f)));
		dialogBuilder.Show();
		return dialogBuilder;
	}







	/// <summary>
	/// Called when a dialog entry is tapped. The tapped sub-view index is in
	/// Game.runtimeData.dialogLinearSubViewIndex. Tapping the entry that is already selected does
	/// nothing.
	/// </summary>
	private void SwitchButton()
	{
		if(currentSelectedActiveSkill == Game.runtimeData.dialogLinearSubViewIndex)
			return;

		if(overrideActiveSkills != null)
		{
			// Rebuilds the tapped entry as selected and the previous one as unselected, and halves
			// each index to reach its skill.
			DialogBuilder.ReplaceSubView(Game.runtimeData.dialogLinearSubViewIndex
			                             ,CreateSkillButton(true, true, overrideNormalSkills[Game.runtimeData.dialogLinearSubViewIndex/2], overrideActiveSkills[Game.runtimeData.dialogLinearSubViewIndex/2]));
			
			DialogBuilder.ReplaceSubView(currentSelectedActiveSkill
			                             ,CreateSkillButton(false, true, overrideNormalSkills[currentSelectedActiveSkill/2], overrideActiveSkills[currentSelectedActiveSkill/2]));
			currentSelectedActiveSkill = Game.runtimeData.dialogLinearSubViewIndex;
			return;
		}

		
		// Two-skill dialog: only sub-views 0 and 2 hold buttons, so both are rebuilt for every
		// switch.
		if(Game.runtimeData.dialogLinearSubViewIndex == 0)//click on strong
		{
			DialogBuilder.ReplaceSubView(0, CreateStrongSkillButton(true));
			DialogBuilder.ReplaceSubView(2, CreateWeekSkillButton(false));
		}
		else //click on week
		{
			DialogBuilder.ReplaceSubView(0, CreateStrongSkillButton(false));
			DialogBuilder.ReplaceSubView(2, CreateWeekSkillButton(true));
		}
		
		currentSelectedActiveSkill = Game.runtimeData.dialogLinearSubViewIndex;
	}
	
	//target selecting
	private GameObject CreateStrongSkillButton(bool isSelected)
	{
		GameObject result;
		TextContent tc;
		if(isSelected)
		{
			result = (GameObject)GameObject.Instantiate(Boot_Prefab_Library.instance.DialogTextMesh);
			tc = result.GetComponent<TextContent>();
			tc.textmesh.lineSpacing = 1.1f;
			tc.textmesh.characterSize *=1.2f;
			tc.lineLength = 300f;
			
			// The name colour tag differs between the usable and unusable cases. The description
			// turns grey when the strong skill is unusable.
			if(canUseStrongActiveSkill)
				tc.Text = "<color=#00ff00>" + mData.secondNormalSkill.name + "</color>";
			else
				tc.Text = "<color=green>" + mData.secondNormalSkill.name + "</color>";
			
			SubDialogObject.AddYSpace(10f);
			SubDialogObject.AddGO(result.transform);
			//image
			SubDialogObject.AddGOToLeft(
				GUILib.addPicRelateToWidth(0f, 0f, 11.2f, Resources.Load("SkillResources/WeekSkillIcon_RGBA4") as Texture, null) ,-6f, 7.36181f);
			
			result = (GameObject)GameObject.Instantiate(Boot_Prefab_Library.instance.DialogTextMesh);
			tc = result.GetComponent<TextContent>();
			tc.textmesh.lineSpacing = 1.1f;
			tc.lineLength = 420f;
			
			if(canUseStrongActiveSkill)
				tc.Text = mData.secondNormalSkill.GetGameplayDescription(mData.secondActiveSkill.GetOverrideDescNum());
			else
				tc.Text = "<color=grey>" + mData.secondNormalSkill.GetGameplayDescription(mData.secondActiveSkill.GetOverrideDescNum()) + "</color>";
			
			tc.textmesh.alignment = TextAlignment.Center;
			SubDialogObject.AddGO(result.transform);
			SubDialogObject.AddYSpace(10f);
			
			// The final argument matches isSelected in each branch; it is the only packing
			// difference between the two branches.
			SubDialogObject.GetResultAndClear(true, 480f, 20f, 6f, true);
			SubDialogObject.tmpGO.AddComponent<Button>();
		}
		else
		{
			result = (GameObject)GameObject.Instantiate(Boot_Prefab_Library.instance.DialogTextMesh);
			tc = result.GetComponent<TextContent>();
			tc.textmesh.lineSpacing = 1.1f;
			tc.textmesh.characterSize *=1.2f;
			tc.lineLength = 300f;
			
			if(canUseStrongActiveSkill)
				tc.Text = mData.secondNormalSkill.name;
			else
				tc.Text = "<color=grey>" + mData.secondNormalSkill.name + "</color>";
			
			SubDialogObject.AddYSpace(10f);
			SubDialogObject.AddGO(result.transform);
			//image
			SubDialogObject.AddGOToLeft(
				GUILib.addPicRelateToWidth(0f, 0f, 11.2f, Resources.Load("SkillResources/WeekSkillIcon_RGBA4") as Texture, null) ,-6f, 7.36181f);
			
			result = (GameObject)GameObject.Instantiate(Boot_Prefab_Library.instance.DialogTextMesh);
			tc = result.GetComponent<TextContent>();
			tc.textmesh.lineSpacing = 1.1f;
			tc.lineLength = 420f;
			
			if(canUseStrongActiveSkill)
				tc.Text = mData.secondNormalSkill.GetGameplayDescription(mData.secondActiveSkill.GetOverrideDescNum());
			else
				tc.Text = "<color=grey>" + mData.secondNormalSkill.GetGameplayDescription(mData.secondActiveSkill.GetOverrideDescNum()) + "</color>";
			
			tc.textmesh.alignment = TextAlignment.Center;
			SubDialogObject.AddGO(result.transform);
			SubDialogObject.AddYSpace(10f);
			
			SubDialogObject.GetResultAndClear(true, 480f, 20f, 6f, false);
			SubDialogObject.tmpGO.AddComponent<Button>();
		}
		
		// The built object comes from the static SubDialogObject.tmpGO, so it must be taken before
		// the next build.
		return SubDialogObject.tmpGO;
	}
	
	/// <summary>
	/// Same layout as the strong button but for mActiveSkill and with no icon. It greys out
	/// according to canUseNormalActiveSkill.
	/// </summary>
	private GameObject CreateWeekSkillButton(bool isSelected)
	{
		GameObject result;
		TextContent tc;
		
		if(isSelected == false)
		{
			result = (GameObject)GameObject.Instantiate(Boot_Prefab_Library.instance.DialogTextMesh);
			tc = result.GetComponent<TextContent>();
			tc.textmesh.lineSpacing = 1.1f;
			tc.textmesh.characterSize *=1.2f;
			tc.lineLength = 300f;
			
			if(canUseNormalActiveSkill)
				tc.Text = mData.mActiveSkill.name;
			else
				tc.Text = "<color=grey>" + mData.mActiveSkill.name + "</color>";
			
			SubDialogObject.AddYSpace(10f);
			SubDialogObject.AddGO(result.transform);
			
			result = (GameObject)GameObject.Instantiate(Boot_Prefab_Library.instance.DialogTextMesh);
			tc = result.GetComponent<TextContent>();
			tc.textmesh.lineSpacing = 1.1f;
			tc.lineLength = 420f;
			
			if(canUseNormalActiveSkill)
				tc.Text = mData.mActiveSkill.GetGameplayDescription(activeSkill.GetOverrideDescNum());
			else
				tc.Text = "<color=grey>" + mData.mActiveSkill.GetGameplayDescription(activeSkill.GetOverrideDescNum()) + "</color>";
			
			tc.textmesh.alignment = TextAlignment.Center;
			SubDialogObject.AddGO(result.transform);
			SubDialogObject.AddYSpace(10f);
			
			SubDialogObject.GetResultAndClear(true, 480f, 20f, 6f, false);
			SubDialogObject.tmpGO.AddComponent<Button>();
		}
		else
		{
			result = (GameObject)GameObject.Instantiate(Boot_Prefab_Library.instance.DialogTextMesh);
			tc = result.GetComponent<TextContent>();
			tc.textmesh.lineSpacing = 1.1f;
			tc.textmesh.characterSize *=1.2f;
			tc.lineLength = 300f;
			
			if(canUseNormalActiveSkill)
				tc.Text = "<color=#00ff00>" + mData.mActiveSkill.name + "</color>";
			else
				tc.Text = "<color=green>" + mData.mActiveSkill.name + "</color>";
			
			SubDialogObject.AddYSpace(10f);
			SubDialogObject.AddGO(result.transform);
			
			result = (GameObject)GameObject.Instantiate(Boot_Prefab_Library.instance.DialogTextMesh);
			tc = result.GetComponent<TextContent>();
			tc.textmesh.lineSpacing = 1.1f;
			tc.lineLength = 420f;
			
			if(canUseNormalActiveSkill)
				tc.Text = mData.mActiveSkill.GetGameplayDescription(activeSkill.GetOverrideDescNum());
			else
				tc.Text = "<color=grey>" + mData.mActiveSkill.GetGameplayDescription(activeSkill.GetOverrideDescNum()) + "</color>";
			
			tc.textmesh.alignment = TextAlignment.Center;
			SubDialogObject.AddGO(result.transform);
			SubDialogObject.AddYSpace(10f);
			
			SubDialogObject.GetResultAndClear(true, 480f, 20f, 6f, true);
			SubDialogObject.tmpGO.AddComponent<Button>();
		}
		
		return SubDialogObject.tmpGO;
	}

	//using temp text
	private GameObject CreateSkillButton(bool isSelected, bool canUseSkill, NormalSkill normalSkill, ActiveSkill activeSkill_in)
	{
		GameObject result;
		TextContent tc;
		
		if(isSelected == false)
		{
			result = (GameObject)GameObject.Instantiate(Boot_Prefab_Library.instance.DialogTextMesh);
			tc = result.GetComponent<TextContent>();
			tc.textmesh.lineSpacing = 1.1f;
			tc.textmesh.characterSize *=1.2f;
			tc.lineLength = 300f;
			
			if(canUseSkill)
				tc.Text = normalSkill.name;
			else
				tc.Text = "<color=grey>" + normalSkill.name + "</color>";
			
			SubDialogObject.AddYSpace(10f);
			SubDialogObject.AddGO(result.transform);
			
			result = (GameObject)GameObject.Instantiate(Boot_Prefab_Library.instance.DialogTextMesh);
			tc = result.GetComponent<TextContent>();
			tc.textmesh.lineSpacing = 1.1f;
			tc.lineLength = 420f;
			
			if(canUseSkill)
				tc.Text = normalSkill.GetGameplayDescription(activeSkill_in.GetOverrideDescNum());
			else
				tc.Text = "<color=grey>" + normalSkill.GetGameplayDescription(activeSkill_in.GetOverrideDescNum()) + "</color>";
			
			tc.textmesh.alignment = TextAlignment.Center;
			SubDialogObject.AddGO(result.transform);
			SubDialogObject.AddYSpace(10f);
			
			SubDialogObject.GetResultAndClear(true, 480f, 20f, 6f, false);
			SubDialogObject.tmpGO.AddComponent<Button>();
		}
		else
		{
			result = (GameObject)GameObject.Instantiate(Boot_Prefab_Library.instance.DialogTextMesh);
			tc = result.GetComponent<TextContent>();
			tc.textmesh.lineSpacing = 1.1f;
			tc.textmesh.characterSize *=1.2f;
			tc.lineLength = 300f;
			
			if(canUseSkill)
				tc.Text = "<color=#00ff00>" + normalSkill.name + "</color>";
			else
				tc.Text = "<color=green>" + normalSkill.name + "</color>";
			
			SubDialogObject.AddYSpace(10f);
			SubDialogObject.AddGO(result.transform);
			
			result = (GameObject)GameObject.Instantiate(Boot_Prefab_Library.instance.DialogTextMesh);
			tc = result.GetComponent<TextContent>();
			tc.textmesh.lineSpacing = 1.1f;
			tc.lineLength = 420f;
			
			if(canUseSkill)
				tc.Text = normalSkill.GetGameplayDescription(activeSkill_in.GetOverrideDescNum());
			else
				tc.Text = "<color=grey>" + normalSkill.GetGameplayDescription(activeSkill_in.GetOverrideDescNum()) + "</color>";
			
			tc.textmesh.alignment = TextAlignment.Center;
			SubDialogObject.AddGO(result.transform);
			SubDialogObject.AddYSpace(10f);
			
			SubDialogObject.GetResultAndClear(true, 480f, 20f, 6f, true);
			SubDialogObject.tmpGO.AddComponent<Button>();
		}
		
		return SubDialogObject.tmpGO;
	}

	private IEnumerator SkillSeperate(bool usingSkill2)
	{
		// The override index is read before the first yield, so a later change to the shared
		// dialog index cannot redirect which skill fires.
		int overrideSkillIndex = -1;

		if(overrideActiveSkills != null)
		{
			overrideSkillIndex = Game.runtimeData.dialogLinearSubViewIndex / 2;
		}
		yield return new WaitForSeconds(0f);
		// The concentrate effect appears at the icon's x and y, placed at z 3.
		Vector3 newPos = new Vector3(myT.position.x, myT.position.y, 3f);//Z 
		
		newPos.z = 3f;
		Instantiate(BriviriaParticleBank.instance.concentrateEffect[mData.mElement],
		            newPos,
		            Quaternion.identity);
		
		//top effect
		yield return new WaitForSeconds(0.5f);
		
		//mata top player cut in
		if(isUseCutIn)
		{
			GameObject hiSaTsuWaSa = Instantiate(Resources.Load("HiSaTsuWaSa/HiSaTsuWaSaEffectGroup")
			                   ,new Vector3(2f,-3f,-25f) , Quaternion.identity) as GameObject; 
			hiSaTsuWaSa.GetComponent<HiSaTsuWaSaEffect>().Init(mData.mElement,mData.id);
			// The cut-in is destroyed after 3 seconds, but the skill fires after 1.8 seconds.
			Destroy(hiSaTsuWaSa, 3f);
			yield return new WaitForSeconds(1.8f);
		}
		
		if(overrideSkillIndex != -1)
		{
			overrideActiveSkills[overrideSkillIndex].Activate(this);
		}
		else if(usingSkill2)
		{
			mData.secondActiveSkill.Activate(this);
		}
		else
		{
			activeSkill.Activate(this);
		}
		
		yield return new WaitForSeconds(0f);
		
		// A second-skill use settles every participating icon; otherwise only this one settles.
		// ActivateSkill has already reset the cooldowns that EndUseSkill inspects.
		if(usingSkill2)
		{
			for(int i = 0; i < mData.currentSkillPlayers.Length; i++)
				mData.currentSkillPlayers[i].EndUseSkill();
		}
		else
		{
			EndUseSkill();
		}
		
		if(endUseSkillEvent != null)
			endUseSkillEvent();
	}

	/// <summary>
	/// The icon lands at whatever aimFaceHeight already holds, because only ReadyTheSkill raises
	/// it.
	/// </summary>
	public void UsePassiveSkill()
	{		
		isLeadering = true;
		
		FlashAndFly();
	}

	public void FlashAndFly()
	{
		countFlying = 0f;
		enabled = true;
		
		// Launch speed for an arc 0.1 high under gravity -12. aimFlyingTime is the time to that
		// top.
		verVel = PhyLib.GetSpeedToReachAimHeight(gravity, 0.1f);
		aimFlyingTime = PhyLib.GetVelFlyTimeToHeightest(verVel, gravity);
		
		attackEffect.Play();
	}


	
	/// <summary>
	/// Hits are staggered 0.2 s apart: enemy 0 after 0.2 s, enemy 2 after 0.6 s.
	/// </summary>
	private IEnumerator LargeSkillDamageEnemy(int i, int damage)
	{
		yield return new WaitForSeconds(0.2f + i*0.2f);     
		
		Labyrinth.BattleZoneEnemy[i].Hurt(damage,
		                               1, // this should be the attack element
		                               this,true,
		                               null,true,false,false,true,8);
	}
	
	/// <summary>
	/// Entries 0 and 1 show the ready state and entries 2 and 3 the cooldown state, and each call
	/// switches one pair on and the other off. The SwitchObj needs at least four entries.
	/// </summary>
	private void SetCanUseSkillEffect(int skillIndex, bool isReady)
	{
		if(isReady)
		{
			overrideSkillCDHint[skillIndex].go[0].SetActive(true);
			overrideSkillCDHint[skillIndex].go[1].SetActive(true);
			overrideSkillCDHint[skillIndex].go[2].SetActive(false);
			overrideSkillCDHint[skillIndex].go[3].SetActive(false);
		}
		else
		{
			overrideSkillCDHint[skillIndex].go[2].SetActive(true);
			overrideSkillCDHint[skillIndex].go[3].SetActive(true);
			overrideSkillCDHint[skillIndex].go[0].SetActive(false);
			overrideSkillCDHint[skillIndex].go[1].SetActive(false);
		}
	}

	/// <summary>
	/// Puts everything back on full cooldown and starts lowering the icon from rest velocity.
	/// </summary>
	public void ResetSkill()
	{
		mData.currentActiveSkillRound = mData.totalActiveSkillRound;
		mData.skillState = false;
		
		isBacking = true;
		enabled = true;
		
		verVel = 0f;
		aimFaceHeight = oFaceHeight;
		
		if(overrideActiveSkills != null)
		{
			for(int i = 0; i < overrideActiveSkillCD.Length; i++)
			{
				overrideActiveSkillCD[i] = overrideActiveSkillTotalCD[i];
				SetCanUseSkillEffect(i, false);
			}
		}
		else
		{
			borderEffectGO.SetActive(false);
		}
	}
	
	public void EndUseSkill()
	{
		if(overrideActiveSkills != null)
		{
			bool anySkillOnCD = false;
			for(int i = 0; i < overrideActiveSkillCD.Length; i++)
			{
				// A count equal to its total marks a skill that was just used, or not yet cooled,
				// so it shows the cooldown hint.
				if(overrideActiveSkillCD[i] == overrideActiveSkillTotalCD[i])
				{
					SetCanUseSkillEffect(i, false);
				}
				else
					anySkillOnCD = true;
			}

			// If any skill's count differs from its total, the icon stays where it is and only the
			// buttons come back.
			if(anySkillOnCD)
			{
				GUILibObject.EnableGUIButton();
				return;
			}
		}

		mData.skillState = false;
	
		isBacking = true;
		enabled = true;
		
		verVel = 0f;
		aimFaceHeight = oFaceHeight;

		if(overrideActiveSkills == null)
		{
			borderEffectGO.SetActive(false);
		}		
		
		GUILibObject.EnableGUIButton();
	}
	

	/// <summary>
	/// Landing 0.05 above rest is what marks the icon as ready.
	/// </summary>
	public void ReadyTheSkill()
	{
		aimFaceHeight = oFaceHeight + 0.05f;
		mData.skillState = true;
		isReadying = true;
		
		FlashAndFly();
	}

	/// <summary>
	/// Hints are set both before and after ReadyTheSkill. The non-override border comes on here,
	/// not inside ReadyTheSkill.
	/// </summary>
	public void MakeCDZeroWithEffect()
	{
		if(overrideActiveSkills != null)
		{
			for(int i = 0; i < overrideActiveSkillCD.Length; i++)
			{
				overrideActiveSkillCD[i] = 0;
				SetCanUseSkillEffect(i, true);
			}
		}
		
		mData.currentActiveSkillRound = 0;
		ReadyTheSkill();

		if(overrideActiveSkills != null)
		{
			for(int i = 0; i < overrideActiveSkillCD.Length; i++)
			{
				SetCanUseSkillEffect(i, true);
			}
		}
		else
		{
			borderEffectGO.SetActive(true);		
		}
	}
	
	public void Save()
	{
	}
	
	public void Load()
	{
	}

	private void ActivateSkill()
	{
		// Counts skill uses per team.
		RestoreGameplay.SkillUsedTime[_team]++;
		CoroutineControl.instance.StartCoroutine(RestoreGameplay.DisableMenu (0.2f));
		AudioController.sfx.Play(Sound1.instance.readyActiveSkill);
		// The branch follows the shared dialog index. Override skills use index/2, any non-zero
		// index such as 1 or 2 takes the normal skill, and index 0 takes the second skill.
		if(overrideActiveSkills != null)
		{
			SkillInstance.UseSkillEvent(overrideActiveSkills[Game.runtimeData.dialogLinearSubViewIndex/2]);
			// The used skill's counter is set back to its total before SkillSeperate runs, so
			// EndUseSkill sees it as just used.
			overrideActiveSkillCD[Game.runtimeData.dialogLinearSubViewIndex/2] = overrideActiveSkillTotalCD[Game.runtimeData.dialogLinearSubViewIndex/2];
			StartCoroutine(SkillSeperate(false));
		}
		else if(Game.runtimeData.dialogLinearSubViewIndex != 0) //single skill
		{
			SkillInstance.UseSkillEvent(activeSkill);
			mData.currentActiveSkillRound = mData.totalActiveSkillRound;
			StartCoroutine(SkillSeperate(false));
		}	
		else
		{
			SkillInstance.UseSkillEvent(mData.secondActiveSkill);
			
			// A second-skill use resets the rounds of every participating monster, not only this
			// one.
			for(int i = 0; i < mData.currentSkillPlayers.Length; i++)
				mData.currentSkillPlayers[i].mData.currentActiveSkillRound = mData.currentSkillPlayers[i].mData.totalActiveSkillRound;
			
			StartCoroutine(SkillSeperate(true));
		}
		
		// Buttons stay disabled until EndUseSkill enables them again.
		GUILibObject.DisableGUIButton();
	}
	
	private void CancelSkill()
	{
		CoroutineControl.instance.StartCoroutine(RestoreGameplay.DisableMenu (0.2f));
		// Restores the ready flag that was cleared when the dialog opened.
		mData.skillState = true;
	}
	
	
	private void DisplayInfo(Transform t)
	{
		// DisplayInfo shows the info box only once StartDisplayInfo has set the static flag, which
		// all icons share.
		if(displayInfoStarted)
			ActiveSkillInfoBox.Display(this);
	}
	
	private void StartDisplayInfo(Transform t)
	{
		displayInfoStarted = true;
		ActiveSkillInfoBox.Display(this);
	}





	//jump digital
	public void JumpDigital()
	{
		jumping = true;
		enabled = true;
		mText.text = "0";
		mText.myR.enabled = true;
		// The gap is spread over 0.46 s. Going from 0 to 1000 gives about 2174 per second.
		jumpIncrease = Mathf.Abs(mData.mAimPower - mData.mCurrentPower) / playerDamageTextJumpTime;
		jumpFactor = 0f;
	}
	
	public void UpdateDigitalJump(float dT)
	{	
		jumpFactor += dT;
		
		UpdateJumpDigitalScale(dT, jumpFactor);
		UpdateJumpDampDigital(dT, jumpFactor);
		
		// When the time runs out, the number snaps to the exact target, even if the clamped count
		// is still short.
		if(jumpFactor >= playerDamageTextJumpTime)
			EndDigitalJump();
	}
	
	public void EndDigitalJump()
	{
		mData.mCurrentPower = mData.mAimPower;
		// Shows the final value truncated to int and restores the text's rest scale.
		mText.text = "" + (int)mData.mCurrentPower;
		
		
		mText.myT.localScale = new Vector3(oTextScale,oTextScale,oTextScale);
		jumping = false;
	}
	
	
	private void UpdateJumpDampDigital(float dT, float jumpFactor)
	{
		mData.mCurrentPower = mData.mCurrentPower + jumpIncrease * dT;
		
		// Clamped so that rounding in the step never overshoots the target.
		if(mData.mCurrentPower > mData.mAimPower)
			mData.mCurrentPower = mData.mAimPower;
		
		
		mText.text = "" + (int)mData.mCurrentPower; // set to int display
	}
	
	private void UpdateJumpDigitalPosition(float dT, float jumpFactor)
	{
		// Sine arc peaking halfway: at jumpFactor 0.23 the sine is about 1, so the text sits
		// jumpHeight (0.4) above rest.
		mText.myT.position = new Vector3(mText.myT.position.x, oTextHeight + jumpHeight * Mathf.Sin(3.14f * jumpFactor / playerDamageTextJumpTime), mText.myT.position.z);
	}
	
	private void UpdateJumpDigitalScale(float dT, float jumpFactor)
	{
		float factor = jumpFactor / playerDamageTextJumpTime;
		
		float fx = 0f;
		
		// The scale boost holds at full for the first 40% of the time, then falls linearly to 0.
		// At factor 0.7, fx is 0.5, so the scale is oTextScale + 0.4.
		if(factor < 0.4f)
		{
			fx = 1f;
		}
		else
		{
			fx = (1f - factor)/0.6f;
		}
		
		float s = oTextScale + jumpScale * fx;
		
		mText.myT.localScale = new Vector3(s, s, s);		
	}

	private void Update()
	{
		float dT = Time.deltaTime;
		// The count-up takes priority. When idle with a gap, a new count starts. The component
		// switches itself off only when no face motion is pending.
		if(jumping)
			UpdateDigitalJump(dT);
		else if(mData.mCurrentPower < mData.mAimPower)
			JumpDigital();
		else if(!isReadying && !isBacking && !isLeadering)
			enabled = false;
		
		
		// Face motion runs independently of the number animation, in the same frame.
		if(isReadying || isLeadering)
			UpdateFaceJump(dT);
		if(isBacking)
			UpdateFaceBacking(dT);
	}
}
