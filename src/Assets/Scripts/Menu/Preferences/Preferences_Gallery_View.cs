/*
 * Shows a grid of every gallery monster, rebuilt each time the view is about to enter. Monsters
 * the user has seen get a GALLERY icon, drawn opaque if collected and transparent if not; unseen
 * ones get an UNSEEN icon. Only seen GALLERY icons open a card popup when tapped. The grid takes
 * card objects from Game.runtimeData.inventoryCardsPool and returns them in OnExitDidFinish.
 */
using System;
using UnityEngine;
using TOS;

public class Preferences_Gallery_View : GridView
{
  ListViewAdapter adapter;
  static float _storedPosition = 0;
  public static void ResetStoredPosition () {
    _storedPosition = 0;
  }
  
  public override void Setup(View.ViewData data = null) { 
    base.Setup(data); 
    _titleName = Locale.t("MENU_23");
  }
  
  public override void SetupTitleBar () {
    titleBar.transform.parent = transform;
    titleBar.transform.localPosition = new Vector3(640,-115,50);
    titleBar.Setup(_titleName);
    titleBar.haveButton = false;
  }

  protected override bool _ShowFilter () {
    return false;
  }
  
  public override void WillEnter() {
    // Rebuilt on every entry so newly seen or collected monsters appear, which is why _RefreshList
    // does nothing.
    adapter = new ListViewAdapter();
    foreach (var card in Game.runtimeData.galleryMonsters)
    {
      DataCardIcon dataCardIcon;
      if (Game.runtimeData.user.appearedMonsterIds.Contains(card.monsterId))
      {
        dataCardIcon = new DataCardIcon(DataCardIcon.Type.GALLERY, card.monsterId);
      }
      else
      {
        dataCardIcon = new DataCardIcon(DataCardIcon.Type.UNSEEN, card.monsterId);
      }
      
      dataCardIcon.SetInitAction(_SetupIcon);
      adapter.Add(dataCardIcon);   
    }
    
    gridPrefab = GridPrefab.Create(transform, delegate (float position) {
      _storedPosition = position;
    });    
    // Five columns, restored scroll offset, and the shared pool of card objects.
    gridPrefab.Setup(adapter, Core.globalPrefab.GridViewDataCardIcon, 5, _storedPosition, Game.runtimeData.inventoryCardsPool);
    
    base.WillEnter();
  }
  
  private void _SetupIcon (DataCardIcon data, GridViewDataCardIcon prefab) {
    prefab.addOn.textBackground_Sprite.renderer.enabled = true;
    prefab.addOn.BotText_TC.gameObject.SetActive(true);
    // setupIndex serves both as the number in the label and as the id checked against
    // collectedMonsterIds.
    prefab.addOn.BotText_TC.Text = Locale.t("LABEL_47", "@num", data.setupIndex.ToString());
    
    if (data.type == DataCardIcon.Type.GALLERY)
    {
      if (Game.runtimeData.user.collectedMonsterIds.Contains(data.setupIndex)) {
        prefab.Transparent(false);
      } else {
        prefab.Transparent(true);
      }
    }
  } 
  
  public override void OnItemTapped (object data, GridOption gridOption) {
    DataCardIcon _dataCardicon = (DataCardIcon) data;
    
    // UNSEEN icons, icons without a card, and ids of zero or less are ignored without any sound.
    if (_dataCardicon.type == DataCardIcon.Type.GALLERY && 
      _dataCardicon.card != null && 
      _dataCardicon.card.monsterId > 0 &&
      Game.runtimeData.user.appearedMonsterIds.Contains(_dataCardicon.card.monsterId))
    {
  	  AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
      
  	  CardViewController.PopUp(_dataCardicon.card, gridOption, delegate () {
  	  });
  	}
  }
  
  public override void BackPressed() {
    AudioController.sfx.Play(SfxId.BACK_PRESS);
	  ViewController.SwitchView(ViewIndex.PREFERENCES_MAINMENU);
	  base.BackPressed();
  }

  public override void OnExitDidFinish () {
    // Returns the pooled card objects so the next grid can reuse them.
    Game.runtimeData.inventoryCardsPool = gridPrefab.flushOut();
    base.OnExitDidFinish();
  }
  
  protected override void _RefreshList () {

  }
}
