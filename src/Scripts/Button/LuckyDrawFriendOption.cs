/*
 * Option row that pairs a menu icon with a radio button, loading both prefabs into their
 * containers when Init runs. selected reads and writes the radio button, so it is usable only
 * after Init. Init sizes the button to 500 by 140 and starts it unselected.
 */
using System.Collections.Generic;
using UnityEngine;
using Coroutine=System.Collections.IEnumerator;

public class LuckyDrawFriendOption : Button{
	public Transform buttonContainer;
	public Transform iconContainer;
	public TextContent title_TC,message_TC;
	private RadioButton radioButton;

	public bool selected{
		get{return radioButton.selected;}
		set{radioButton.selected = value;}
	}
	public void Init(MenuIcon.IconType iconType, string title,string message){
		var icon = ResourcesManager.PrefabLoader.Load<MenuIcon>(ResourcesManager.PrefabLoader.ID.MenuIcon_Prefab,iconContainer);
		this.radioButton = ResourcesManager.PrefabLoader.Load<RadioButton>(ResourcesManager.PrefabLoader.ID.RadioButton_Prefab,buttonContainer);

		this.radioButton.size = new Vector2(500,140);
		selected = false;

		icon.Init(iconType);

		title_TC.Text = title;
		message_TC.Text = message;
	}

	public override void Hover(){
		base.Hover();
	}

	public override void Leave(){
		base.Leave();
	}
}
