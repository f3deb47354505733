/*
 * Shows the current zone's stories as a horizontally swipeable row, reusing three panels
 * (previous, current, next) inside a scrolling container. WillEnter copies the available stories
 * and picks the start index from lastEnterStoryID. Only with more than one story does it create an
 * iScroll_Horizon and hook finger events to it. Update feeds the scroll the target position of
 * index each frame. The scroll calls back ForceOutBound, which recomputes index from the container
 * position, repositions and refills the panels when the index changes, and updates the title.
 * Tapping a panel while the scroll is at rest opens the stage view for that panel's story.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldMap_StoryList_View : View {
	
	/// <summary>
	/// Layout units: each panel takes PANEL_WIDTH plus GAP, and GAP_FULL pads both ends, so 3
	/// stories give contentWidth = 3*475 + 2*82.5 = 1590.
	/// </summary>
	private static float PANEL_WIDTH = 420f;
	private static float GAP = 55;
	private static float GAP_FULL = 82.5f;
	private static float PANEL_INTERVAL = PANEL_WIDTH+GAP;
	
	private iScroll_Horizon scroll;
	public int centerStoryIndex = 0;
	
	public StoryPanel[] storyPanels = new StoryPanel[4];

	public Story displayStory;
	public List<Story> storyList = new List<Story>();

	public ContainerObject container;
	public Button detectArea;
	
	public float contentWidth = 0;	//item drawn width.
	public float deltaPos = 0;
	private float startPos;
	private float lastPos;			//last position.
	
	public int index = 0;
	private int _lastIndex = 0;

	public bool movedToLeft = false;
	public bool swapped = false;
	public bool autoMoving = false;
	
	public override void WillEnter ()
	{
		foreach(Story s in Game.runtimeData.currentZone.availableStory)
			storyList.Add(s);

		// lastEnterStoryID is read as one-based here, and any value outside the list falls back to
		// the first story.
		index = Game.runtimeData.lastEnterStoryID - 1;
		if(index < 0 || index >= storyList.Count)
			index = 0;

		// With a single story no scroll or finger hooks are created, so Update and the tap
		// handlers see scroll as null.
		if(storyList.Count > 1)
		{
			contentWidth = (storyList.Count*(PANEL_WIDTH+GAP))+GAP_FULL*2f;
			scroll = new iScroll_Horizon(container.gameObject, contentWidth, detectArea.collider.bounds.size.x, ForceOutBound);
			detectArea.onFingerDown += _OnFingerDown;
			iTouch.onGlobalFingerMove += _OnFingerMove;
			iTouch.onGlobalFingerUp += _OnFingerUp;
		}
		
		InitPanels(index);
		displayStory = storyList[index];
		SetStory(index);
		SetTapEvent();

		_lastIndex = index;
		_titleName = displayStory.name;
		SetupTitleBar();

		base.WillEnter ();
	}

	public override float OnEnter ()
	{
		// Panels 0 and 2 exist only with more than one story, hence the null checks.
		if(storyPanels[0] != null) storyPanels[0].FadeIn();
		if(storyPanels[1] != null) storyPanels[1].FadeIn();
		if(storyPanels[2] != null) storyPanels[2].FadeIn();
		return base.OnEnter ();
	}

	public override float OnExit ()
	{
		if(storyPanels[0] != null) storyPanels[0].FadeOut();
		if(storyPanels[1] != null) storyPanels[1].FadeOut();
		if(storyPanels[2] != null) storyPanels[2].FadeOut();
		return base.OnExit ();
	}

	public override void OnEnterDidFinish ()
	{
		if (Game.runtimeData.currentZone.type == Zone.Type.STORY && Game.runtimeData.showStorySpeech)
		{
			Game.runtimeData.showStorySpeech = false;
			Owl.Create(false);

			DialogBuilder db = new DialogBuilder();
			db.SetMessage(Locale.t("DIALOG_285"));
			db.AddButton(string.Empty, delegate() {
				DialogBuilder new_db = new DialogBuilder();
				new_db.SetMessage(Locale.t("DIALOG_286"));
				new_db.AddButton(string.Empty, delegate() {
					Owl.instance.Kill();
				});
				new_db.Show(true);
			});
			db.Show(true);
		}

		base.OnEnterDidFinish ();
	}

	public override void OnExitDidFinish ()
	{
		// Unhooks the global iTouch handlers so they stop driving this view's scroll after it has
		// exited.
		iTouch.onGlobalFingerMove -= _OnFingerMove;
		iTouch.onGlobalFingerUp -= _OnFingerUp;

		base.OnExitDidFinish ();
	}

	public override void BackPressed()
	{
		ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		base.BackPressed();
	}
	
	void Update () 
	{
		// Each frame the scroll is told where the container should settle, namely the position of
		// the current index, unless autoMoving is set.
		if(scroll != null && !autoMoving) 
			scroll.OnUpdate(GetContainerLocalPositionX(index), false);
	}

	private void _OnFingerDown(Vector2 fingerPos) {
		scroll.OnFingerDown( SF.getRelativeVector(fingerPos) );
	}
	
	private void _OnFingerMove(Vector2 fingerPos) {
		scroll.OnFingerMove( SF.getRelativeVector(fingerPos) );
	}
	
	private void _OnFingerUp() {
		scroll.OnFingerUp();
	}
	
	private void InitPanels(int i) 
	{
		// Places the container so panel i is in view; the side panels go to i-1 and i+1, so at
		// index 0 panel 0 sits at x = -365, left of the content.
		container.transform.localPosition = new Vector3(GetContainerLocalPositionX(i), -243f, 0);
		storyPanels[1] = ((GameObject)Object.Instantiate(Core.globalPrefab.StoryPanel)).GetComponent<StoryPanel>();
		storyPanels[1].transform.parent = container.transform;
		storyPanels[1].transform.localPosition = GetPanelLocalPosition(i);
		
		if(storyList.Count > 1)
		{
			storyPanels[0] = ((GameObject)Object.Instantiate(Core.globalPrefab.StoryPanel)).GetComponent<StoryPanel>();
			storyPanels[0].transform.parent = container.transform;
			storyPanels[0].transform.localPosition = GetPanelLocalPosition(i-1);
			
			storyPanels[2] = ((GameObject)Object.Instantiate(Core.globalPrefab.StoryPanel)).GetComponent<StoryPanel>();
			storyPanels[2].transform.parent = container.transform;
			storyPanels[2].transform.localPosition = GetPanelLocalPosition(i+1);
		}
	}
	
	private float GetContainerLocalPositionX(int i)
	{
		// Reduces to -PANEL_INTERVAL*i: index 2 gives -950, moving the content left by two panel
		// intervals.
		return -(GAP+PANEL_INTERVAL*i-GAP);
	}
	
	private void ToStage(Story s)
	{
		// Here lastEnterStoryID takes the story's storyId, while ChangeTitle stores index+1 and
		// WillEnter reads it back as index+1.
		Game.runtimeData.currentStory = s;
		ViewController.SwitchView(ViewIndex.WORLDMAP_STAGE);
		Game.runtimeData.lastEnterStoryID = s.storyId;
		Game.SetCurrentStory(Game.runtimeData.lastEnterStoryID);
	}

	private void Reindexing()
	{
		int newIndex = 0;
		// Converts the container offset into an index: localPositionX is how far the content is
		// scrolled left, and rightOutSet is how much lies beyond the right edge of a 640-wide
		// view. Moving left counts from the left edge and moving right counts from the right, each
		// with a bias of 0.75 of an interval. Example with 3 stories moving left at x = -700: (700
		// - 82.5 + 356.25) / 475 = 2.05, giving index 2.
		float localPositionX = container.transform.localPosition.x<0f ? -container.transform.localPosition.x : 0;
		float rightOutSet = (contentWidth-localPositionX-640);
		rightOutSet = rightOutSet<0f?0f:rightOutSet;
		
		if(movedToLeft)
			newIndex = (int)((localPositionX - GAP_FULL + PANEL_INTERVAL*.75f) / PANEL_INTERVAL);
		else
			newIndex = storyList.Count-1 - (int)((rightOutSet - GAP_FULL + PANEL_INTERVAL*.75f) / PANEL_INTERVAL);
		
		newIndex = (newIndex>=storyList.Count)?storyList.Count-1:newIndex;
		index = newIndex;
	}
	
	private Vector3 GetPanelLocalPosition(int i)
	{
		// Panel i sits at 2*GAP + 475*i, so panel 0 is at 110 and panel 1 at 585.
		float x = GAP + (GAP+PANEL_WIDTH)*i + GAP;
		return new Vector3(x, 0, 0);
	}
	
	private void ResetPanels(int i)
	{
		// Uses the field index rather than the parameter i; the same three objects are moved to
		// follow index and refilled, so they serve any number of stories.
		storyPanels[0].transform.localPosition = GetPanelLocalPosition(index-1);
		storyPanels[1].transform.localPosition = GetPanelLocalPosition(index);
		storyPanels[2].transform.localPosition = GetPanelLocalPosition(index+1);
		SetTapEvent();
		SetStory(index);
	}
	
	private void GetMoveDirection()
	{
		if(lastPos > container.transform.localPosition.x)
		{
			movedToLeft = true;
		}
		else
		{
			movedToLeft = false;
		}
	}
	
	private void ForceOutBound()
	{
		// Acts only while the scroll reports movement; lastPos holds the previous container x, so
		// direction and deltaPos are measured between callbacks.
		if(!scroll.moving)
			return;
		
		GetMoveDirection();
		startPos = container.transform.localPosition.x;
		deltaPos = Mathf.Abs(startPos - lastPos);
		lastPos = startPos;
		
		// The index is recomputed only when the content overflows the 640-wide view or sits left
		// of zero, and the panels are reshuffled only with more than two stories and a changed
		// index.
		if((container.transform.localPosition.x+contentWidth) > 640f || container.transform.localPosition.x < 0f)
		{
			Reindexing();
			if(storyList.Count > 2 && index != _lastIndex)
			{
				ResetPanels(index);
				swapped = true;
			}
			_lastIndex = index;
		}
		
		ChangeTitle();
	}
	
	private void ChangeTitle()
	{
		// The title and lastEnterStoryID change only when the story at index differs from the one
		// shown, so repeated callbacks during one drag do not restart the fade.
		if(storyList[index] != displayStory)
		{
			displayStory = storyList[index];
			titleBar.Setup_WithFade(displayStory.name);
			Game.runtimeData.lastEnterStoryID = index+1;
		}
	}
	
	private void SetTapEvent()
	{
		// CleanTap runs before each handler is added, because SetTapEvent runs again after every
		// reshuffle. Taps are ignored while the scroll is dragging or auto-moving, so a swipe does
		// not also open a stage.
		if(storyPanels[0] != null)
		{
			storyPanels[0].CleanTap();
			storyPanels[0].onTap += delegate() {
				if(scroll != null)
				{
					if(scroll.moving || scroll.isAutoMoving)
						return;
				}
				storyPanels[0].Tapped();
				ToStage(storyPanels[0].story);
			};
		}
		
		if(storyPanels[1] != null)
		{
			storyPanels[1].CleanTap();
			storyPanels[1].onTap += delegate() {
				if(scroll != null)
				{
					if(scroll.moving || scroll.isAutoMoving)
						return;
				}
				storyPanels[1].Tapped();
				ToStage(storyPanels[1].story);
			};
		}
		
		if(storyPanels[2] != null)
		{
			storyPanels[2].CleanTap();
			storyPanels[2].onTap += delegate() {
				if(scroll != null)
				{
					if(scroll.moving || scroll.isAutoMoving)
						return;
				}
				storyPanels[2].Tapped();
				ToStage(storyPanels[2].story);
			};
		}
	}
	
	private void SetStory(int i)
	{
		if(storyPanels[0] != null)
		{
			// A side panel with no neighbouring story is disabled instead of filled, e.g. panel 0
			// at index 0 or panel 2 at the last index.
			if(i-1>=0)
				storyPanels[0].SetStory(storyList[i-1]);
			else
				storyPanels[0].Disable();
		}

		if(storyPanels[1] != null)
			storyPanels[1].SetStory(storyList[i]);

		if(storyPanels[2] != null)
		{
			if(i+1<storyList.Count)
				storyPanels[2].SetStory(storyList[i+1]);
			else
				storyPanels[2].Disable();
		}
	}
}
