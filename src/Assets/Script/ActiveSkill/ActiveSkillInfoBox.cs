using UnityEngine;
using System.Collections;

/// <summary>
/// A single static info box, built once in Start and shown while a touch stays on a monster button.
/// Every field is static, so only one box exists.
/// </summary>
public class ActiveSkillInfoBox : MonoBehaviour {
	
	const float fadeInTime = .15f;
	
	//new info box
	static TextMesh _monsterNameTKText;
	static TextMesh[] _skillNameTKText = new TextMesh[3];
	static TextMesh _attackTKText;
	static TextMesh _elementTKText;
	static TextMesh[] _turnLeftTKText = new TextMesh[3];
	public static DialogBoxItem dialogBoxItem;
	public static PlayerMonsterInstance playerMonster;
	static Material greenTextMat;
	static Material whiteTextMat;
	static Material colorTextMat;
	static Material normalMat;
	
	public static bool displayed = false; // determine to call UnDisplay()
	public static bool canDisplay = false; // determine to show infobox after a delay time
	
	//tkSlicedSprite to enlarge
	static tk2dSlicedSprite tkSlicedSprite;
	static Transform tkSlicedSpriteT;
	static Renderer[] skill2R = new Renderer[4];
	static Renderer[] skill3R = new Renderer[4];

	void Start(){
		
		float smallFontSize = 0.053f;
		float bigFontSize = 0.068f;
		
		dialogBoxItem = new DialogBoxItem();
		// Exactly 18 slots: one sprite and 17 text meshes are added below. Adding another element
		// needs a larger array.
		dialogBoxItem.myT = new Transform[18];
		
		// Everything added up to endGroup goes on GUI layer 27, positioned inside this group's
		// rectangle.
		GUILibObject.currentGUILayer = 27;
		GUILib.beginGroup(0.19f, 0.07f, 0.62f, 0.22f);
		{
			//sprite, text instantiate
			dialogBoxItem.myT[dialogBoxItem.myTCounter++] = GUILib.addGO(0f, 0f, 1, 1, Object.Instantiate(AssetBank.skillInfoBoxT) as Transform);
			tkSlicedSprite = GUILibObject.tmpT.GetComponent<tk2dSlicedSprite>();
			tkSlicedSpriteT = GUILibObject.tmpT;
			// The material is copied so that fading this background leaves other renderers of the
			// same source material alone.
			normalMat = new Material(GUILibObject.tmpR.sharedMaterial);
			normalMat.shader = ShaderLib.normalShader;
			GUILibObject.tmpR.sharedMaterial = normalMat;
			//static text seted here
			//monster's name
			dialogBoxItem.myT[dialogBoxItem.myTCounter++] = GUILib.addText(.1f, .1f, .8f, 1f, "Monster Name", bigFontSize, TextAnchor.UpperCenter);
			_monsterNameTKText = GUILibObject.tmpTextMesh;
			//"Attack"
			whiteTextMat = new Material(GUILibObject.tmpR.sharedMaterial);
			GUILibObject.tmpR.sharedMaterial = whiteTextMat;
			dialogBoxItem.myT[dialogBoxItem.myTCounter++] = GUILib.addText(.1f, .3f, 1f, 1f, Locale.t("LABEL_60"), smallFontSize);
			GUILibObject.tmpR.sharedMaterial = whiteTextMat;
			//"Element"
			dialogBoxItem.myT[dialogBoxItem.myTCounter++] = GUILib.addText(.1f, .45f, 1f, 1f, Locale.t("LABEL_13"), smallFontSize);
			GUILibObject.tmpR.sharedMaterial = whiteTextMat;
			//"Active Skill"
			dialogBoxItem.myT[dialogBoxItem.myTCounter++] = GUILib.addText(.1f, .60f, 1f, 1f, Locale.t("LABEL_123"), smallFontSize);
			GUILibObject.tmpR.sharedMaterial = whiteTextMat;
			//"Turn"
			
			dialogBoxItem.myT[dialogBoxItem.myTCounter++] = GUILib.addText(.1f, .75f, 10f, 10f, Locale.t("LABEL_65"), smallFontSize);
			GUILibObject.tmpR.sharedMaterial = whiteTextMat;
			
			//"Skill 2/3: ", only use when player monster have 2/2 skills
			dialogBoxItem.myT[dialogBoxItem.myTCounter++] = GUILib.addText(.1f, .9f, 1f, 1f, Locale.t("LABEL_123"), smallFontSize);
			GUILibObject.tmpR.sharedMaterial = whiteTextMat;
			// skill2R and skill3R each collect four renderers: label, turn label, turn value and
			// skill name. ActualDisplay hides a whole row through them.
			skill2R[0] = GUILibObject.tmpR;
			//"Turn" for 2
			dialogBoxItem.myT[dialogBoxItem.myTCounter++] = GUILib.addText(.1f, 1.05f, 10f, 10f, Locale.t("LABEL_65"), smallFontSize);
			GUILibObject.tmpR.sharedMaterial = whiteTextMat;
			skill2R[1] = GUILibObject.tmpR;
			//monster's skill 3/3
			dialogBoxItem.myT[dialogBoxItem.myTCounter++] = GUILib.addText(.1f, 1.2f, 1f, 1f, Locale.t("LABEL_123"), smallFontSize);
			GUILibObject.tmpR.sharedMaterial = whiteTextMat;
			skill3R[0] = GUILibObject.tmpR;
			//"TURN" for 3
			dialogBoxItem.myT[dialogBoxItem.myTCounter++] = GUILib.addText(.1f, 1.35f, 10f, 10f, Locale.t("LABEL_65"), smallFontSize);
			GUILibObject.tmpR.sharedMaterial = whiteTextMat;
			skill3R[1] = GUILibObject.tmpR;
			
			//"Attack" : xxxx
			dialogBoxItem.myT[dialogBoxItem.myTCounter++] = GUILib.addText(.34f, .3f, 1f, 1f, Locale.t("LABEL_51"), smallFontSize);
			_elementTKText = GUILibObject.tmpTextMesh;
			// This text gets its own material because ActualDisplay recolours it for each element.
			colorTextMat = new Material(GUILibObject.tmpR.sharedMaterial);
			GUILibObject.tmpR.sharedMaterial = colorTextMat;
			//"Element" : [aa]
			dialogBoxItem.myT[dialogBoxItem.myTCounter++] = GUILib.addText(.34f, .45f, 1f, 1f, "111111111", smallFontSize); // adjust the leftDistancePercent to center the element
			greenTextMat = new Material(GUILibObject.tmpR.sharedMaterial);
			greenTextMat.color = Color.green;
			_attackTKText = GUILibObject.tmpTextMesh;
			GUILibObject.tmpR.sharedMaterial = greenTextMat;
			//"Active Skill" : xxxx
			dialogBoxItem.myT[dialogBoxItem.myTCounter++] = GUILib.addText(.34f, .75f, 10f, 10f, "111111111", smallFontSize); // adjust the leftDistancePercent to center the turn left
			_turnLeftTKText[0] = GUILibObject.tmpTextMesh;
			GUILibObject.tmpR.sharedMaterial = greenTextMat;
			dialogBoxItem.myT[dialogBoxItem.myTCounter++] = GUILib.addText(.34f, .6f, 1f, 1f, "1234567", smallFontSize); // adjust the leftDistancePercent to center the skill name
			_skillNameTKText[0] = GUILibObject.tmpTextMesh;
			GUILibObject.tmpR.sharedMaterial = greenTextMat;
			//monster's skill 2/3
			dialogBoxItem.myT[dialogBoxItem.myTCounter++] = GUILib.addText(.34f, 1.05f, 10f, 10f, "111111111", smallFontSize); // adjust the leftDistancePercent to center the turn left
			_turnLeftTKText[1] = GUILibObject.tmpTextMesh;
			GUILibObject.tmpR.sharedMaterial = greenTextMat;
			skill2R[2] = GUILibObject.tmpR;
			dialogBoxItem.myT[dialogBoxItem.myTCounter++] = GUILib.addText(.34f, .9f, 1f, 1f, "1234567", smallFontSize); // adjust the leftDistancePercent to center the skill name
			_skillNameTKText[1] = GUILibObject.tmpTextMesh;
			GUILibObject.tmpR.sharedMaterial = greenTextMat;
			skill2R[3] = GUILibObject.tmpR;
			//monster's skill 3/3
			dialogBoxItem.myT[dialogBoxItem.myTCounter++] = GUILib.addText(.34f, 1.35f, 10f, 10f, "111111111", smallFontSize); // adjust the leftDistancePercent to center the turn left
			_turnLeftTKText[2] = GUILibObject.tmpTextMesh;
			GUILibObject.tmpR.sharedMaterial = greenTextMat;
			skill3R[2] = GUILibObject.tmpR;

			dialogBoxItem.myT[dialogBoxItem.myTCounter++] = GUILib.addText(.34f, 1.2f, 1f, 1f, "1234567", smallFontSize); // adjust the leftDistancePercent to center the skill name
			_skillNameTKText[2] = GUILibObject.tmpTextMesh;
			GUILibObject.tmpR.sharedMaterial = greenTextMat;
			skill3R[3] = GUILibObject.tmpR;

			dialogBoxItem.finishCreation(true);
			// Every material starts at alpha 0, so the box stays invisible until FadeIn raises it.
			Color a = greenTextMat.color;
			a.a = 0f;
			greenTextMat.color = a;
			a = whiteTextMat.color;
			a.a = 0f;
			whiteTextMat.color = a;
			a = colorTextMat.color;
			a.a = 0f;
			colorTextMat.color = a;
			a = normalMat.color;
			a.a = 0f;
			normalMat.color = a;
			
		}
		GUILib.endGroup();
	}

	public static void Display(PlayerMonsterInstance playerMonster){

		ActiveSkillInfoBox.playerMonster = playerMonster;
		
		// when the previous infobox will be fading out, and the time is short, the infobox will keep displayed, it is need to change
		if(!canDisplay){
			canDisplay = true;
			CoroutineControl.instance.StartCoroutine(ActualDisplay(fadeInTime));
		}
		else{
			CoroutineControl.instance.StartCoroutine(ActualDisplay(0f));
		}
				
		//the infobox will undisplay if the player release the button
		DetectGUIButton.globalMouseUpEvent += UnDisplay;
	}

	/// <summary>
	/// canDisplay is checked after the wait because UnDisplay may have cleared it, and a touch must
	/// still be down. If either fails, nothing is shown.
	/// </summary>
	public static IEnumerator ActualDisplay(float time){
		yield return new WaitForSeconds(time);
		//make sure the button is not released
		if(canDisplay && Input.touchCount != 0){
			displayed = true;
			//the new one have three different style
			if(playerMonster.overrideActiveSkills != null){
				
				
				_monsterNameTKText.text = playerMonster.mData.mName;
				_elementTKText.text = Locale.t(Element.ELEMENTNAME[playerMonster.mData.mElement]);
				_elementTKText.renderer.sharedMaterial.color = Element.ELEMENTCOLOR[playerMonster.mData.mElement];
				_attackTKText.text = ((int)playerMonster.mData.mAttack).ToString();
				
				// One row per override skill. The row arrays hold 3 entries, so at most three
				// override skills can be listed.
				for(int i = 0; i < playerMonster.overrideActiveSkills.Length;i++){
					_turnLeftTKText[i].text = playerMonster.overrideActiveSkillCD[i] .ToString() + "  /  " + playerMonster.overrideActiveSkillTotalCD[i] .ToString();
					_skillNameTKText[i].text = playerMonster.overrideNormalSkills[i].name;
				}
					
				FadeIn();
				
				// The sprite is 500 wide. Its height grows by about 79.5 per row (260, 339.5,
				// 419), and it moves down 0.2035 per extra row.
				if(playerMonster.overrideActiveSkills.Length == 1){
					//change the widtch of the text box
					tkSlicedSprite.dimensions = new Vector2(500f, 260f);
					//change the position of the text box
					tkSlicedSpriteT.localPosition = Vector3.zero;
					//hide other skills
					ComponentLib.Disable(skill2R);
					// Rows are disabled after FadeIn, so they stay off after
					// dialogBoxItem.Enable() has run.
					ComponentLib.Disable(skill3R);
				}
				else if(playerMonster.overrideActiveSkills.Length == 2){
					tkSlicedSprite.dimensions = new Vector2(500f, 339.5f);
					tkSlicedSpriteT.localPosition = new Vector3(0, -.2035f, 0);
					ComponentLib.Disable(skill3R);
				}
				else{
					//change the widtch of the text box
					tkSlicedSprite.dimensions = new Vector2(500f, 419f);
					//change the position of the text box
					tkSlicedSpriteT.localPosition = new Vector3(0, -.407f, 0);
				}
			}
			else if(playerMonster.activeSkill != null){
				//resume size if the new then change back to 1 skill
				tkSlicedSprite.dimensions = new Vector2(500f, 260f);
				// The box is reset to the one-row size, since an earlier monster with several
				// skills may have enlarged it.
				tkSlicedSpriteT.localPosition = Vector3.zero;
				
				_monsterNameTKText.text = playerMonster.mData.mName;
				_elementTKText.text = Locale.t(Element.ELEMENTNAME[playerMonster.mData.mElement]);
				_elementTKText.renderer.sharedMaterial.color = Element.ELEMENTCOLOR[playerMonster.mData.mElement];
				_attackTKText.text = ((int)playerMonster.mData.mAttack).ToString();
				_turnLeftTKText[0].text = playerMonster.mData.currentActiveSkillRound .ToString() + "  /  " + playerMonster.mData.totalActiveSkillRound .ToString();
				_skillNameTKText[0].text = playerMonster.mData.mActiveSkill.name;
				
				FadeIn();
				//hide other skills
				ComponentLib.Disable(skill2R);
				ComponentLib.Disable(skill3R);
			}
		}
	}
	
	/// <summary>
	/// canDisplay is cleared even when nothing is shown yet, so a pending ActualDisplay gives up.
	/// The handler removes itself from the mouse-up event.
	/// </summary>
	public static void UnDisplay(){
		if(displayed){
			PlayerMonsterInstance.displayInfoStarted = false; // before fading out this flag will avoid show
			FadeOut();
			displayed = false;
		}
		canDisplay = false;
		
		DetectGUIButton.globalMouseUpEvent -= UnDisplay;
	}

	static void FadeIn(){
		dialogBoxItem.Enable();
		//cancel the possible fadeIn/Out
		UpdateControl.myEvent -= UpdateFadeIn;
		UpdateControl.myEvent -= UpdateFadeOut;
		
		UpdateControl.myEvent += UpdateFadeIn;
	}
	
	static void FadeOut(){
		UpdateControl.myEvent -= UpdateFadeIn;
		UpdateControl.myEvent -= UpdateFadeOut;
		
		UpdateControl.myEvent += UpdateFadeOut;
	}
	
	static void UpdateFadeIn(){
		// The green material's alpha tracks fade progress. At 200/30 ≈ 6.67 per update, the text
		// passes 1 after a single step.
		Color c = greenTextMat.color;
		if(c.a >= 1){
			UpdateControl.myEvent -= UpdateFadeIn;
			// When the fade ends, the background is pinned to 230/255 ≈ 0.902. During the step it
			// can rise by about 6.01.
			c = normalMat.color;
			c.a = 230f/255f;
			normalMat.color = c;
		}
		else{
			c.a += 200f/30f;//block alpha in 0.15f seconds
			greenTextMat.color = c;
			c = whiteTextMat.color;
			c.a += 200f/30f;//block alpha in 0.15f seconds
			whiteTextMat.color = c;
			c = colorTextMat.color;
			c.a += 200f/30f;//block alpha in 0.15f seconds
			colorTextMat.color = c;
			c = normalMat.color;
			c.a += (230f/255f)/.15f;//block alpha in 0.15f seconds
			normalMat.color = c;

		}
	}

	static void UpdateFadeOut(){
		Color c = greenTextMat.color;
		// Once the green alpha reaches 0 or below, the handler stops and the whole box is
		// disabled.
		if(c.a <= 0){
			UpdateControl.myEvent -= UpdateFadeOut;
			dialogBoxItem.Disable();
		}
		else{
			c.a -= 200f/30f;//block alpha in 0.15f seconds
			greenTextMat.color = c;
			c = whiteTextMat.color;
			c.a -= 200f/30f;//block alpha in 0.15f seconds
			whiteTextMat.color = c;
			c = colorTextMat.color;
			c.a -= 200f/30f;//block alpha in 0.15f seconds
			colorTextMat.color = c;
			c = normalMat.color;
			c.a -= (230f/255f)/.15f;//block alpha in 0.15f seconds
			normalMat.color = c;
		}
	}
}
