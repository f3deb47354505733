/*
 * Offers three starting partners as buttons, plus a back button. WillEnter builds them from
 * prefabs, and each partner button stores its element in Game.runtimeData.selectedPartner before
 * switching to the confirm view. OnEnter clears that selection and animates the buttons in with
 * staggered delays.
 */
using UnityEngine;
using TOS;
using TextMeshUnity = UnityEngine.TextMesh;

public class Register_PartnerSelection_View : View
{
	public ContainerObject onlyTitleBar;
	public TextMeshUnity onlyTitle_TM;
	
	public GameObject p_Selection;

	public Transform container_T;

	public Register_ParnterSelection_Prefab[] btn_Selections = new Register_ParnterSelection_Prefab[3];

	public GameObject p_Button;
	private SingleButton_Prefab onlyBackBtn;

	public override void WillEnter ()
	{
		float y = -100;
		GameObject g;
		// Rows are stacked 225 units apart, at y -100, -325 and -550.
		for (int i = 0; i < 3; i++)
		{
			g = Instantiate(p_Selection) as GameObject;
			g.transform.parent = container_T;
			g.transform.localPosition = new Vector3(0, y, 0f);
			
			btn_Selections[i] = g.GetComponent<Register_ParnterSelection_Prefab>();
			y -= 225;
		}
		
		// The index order is WATER, FIRE, GRASS. OnEnter and OnExit stagger by index, so the top
		// button moves first.
		btn_Selections[0].SetUp(Locale.t("MONSTER_1"), Element.ID.WATER);
		btn_Selections[0].onTap += () => 
		{
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);

			Game.runtimeData.selectedPartner = Element.ID.WATER;
			ViewController.SwitchView(ViewIndex.REGISTER_PARTNERCONFIRM);
		};
		
		btn_Selections[1].SetUp(Locale.t("MONSTER_5"), Element.ID.FIRE);
		btn_Selections[1].onTap += () => 
		{
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);

			Game.runtimeData.selectedPartner = Element.ID.FIRE;
			ViewController.SwitchView(ViewIndex.REGISTER_PARTNERCONFIRM);
		};
		
		btn_Selections[2].SetUp(Locale.t("MONSTER_9"), Element.ID.GRASS);
		btn_Selections[2].onTap += () => 
		{
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);

			Game.runtimeData.selectedPartner = Element.ID.GRASS;
			ViewController.SwitchView(ViewIndex.REGISTER_PARTNERCONFIRM);
		};
		
		g = Instantiate(p_Button) as GameObject;
		g.transform.parent = transform;
		g.transform.localPosition = new Vector3(0, -880 , 0f);
		
		onlyBackBtn = g.GetComponent<SingleButton_Prefab>();
		onlyBackBtn.ORIGIN_X = 960; onlyBackBtn.TARGET_X = 320;
		onlyBackBtn.SetUp(Locale.t("LABEL_BACK"));
		onlyBackBtn.onTap += () =>
		{
			BackPressed();
		};

		base.WillEnter ();
	}

	public override float OnEnter ()
	{
		// Because this is cleared to NONE, a selection exists only after a partner button has been
		// tapped.
		Game.runtimeData.selectedPartner = Element.ID.NONE;

		onlyTitleBar.OnEnter(null);
		// The delays are 0.025, 0.05, 0.075 and 0.1, all within the 0.325 that is returned.
		btn_Selections[0].gameObject.GetComponent<ContainerObject>().OnEnter(0.25f * 0.1f);
		btn_Selections[1].gameObject.GetComponent<ContainerObject>().OnEnter(0.25f * 0.2f);
		btn_Selections[2].gameObject.GetComponent<ContainerObject>().OnEnter(0.25f * 0.3f);
		onlyBackBtn.OnEnter(0.25f * 0.4f);

		return 0.25f * 1.3f;
	}
	
	public override float OnExit()
	{
		onlyTitleBar.OnExit(null);
		btn_Selections[0].gameObject.GetComponent<ContainerObject>().OnExit(0.25f * 0.1f);
		btn_Selections[1].gameObject.GetComponent<ContainerObject>().OnExit(0.25f * 0.2f);
		btn_Selections[2].gameObject.GetComponent<ContainerObject>().OnExit(0.25f * 0.3f);
		onlyBackBtn.OnExit(0.25f * 0.4f);
		
		return 0.25f * 1.3f;
	}
	
	public override void BackPressed()
	{
		AudioController.sfx.Play(SfxId.BACK_PRESS);
		// Back returns to the name-input view.
		ViewController.SwitchView(ViewIndex.REGISTER_NAMEINPUT);
	}
}
