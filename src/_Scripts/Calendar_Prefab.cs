/*
 * Builds the seven-day reward calendar panel. SetupCalendar runs at most once per instance. It
 * turns the JSON rewards into CalendarItemData, lays them out in a grid through SetupItems, then
 * adds the title. Title, message and an optional superior banner each add height to colliderHeight
 * and push the existing items further down, so the final layout depends on the order of these
 * calls. SetDialogBuilder wires tap handlers only for items already in _itemList, so it must
 * follow SetupItems. OnBannerReady defers a callback until the banner image has loaded.
 */
using UnityEngine;
using System.Collections.Generic;

public class Calendar_Prefab : MonoBehaviour {
	public tk2dSlicedSprite	itemsBackground;
	public SingleButton_Prefab subDialogBTN;
	public ShowDetailDialog	showDetailDialog;
	public GameObject		particles;
	public GameObject 		separator;
	public int				itemPerRow = 4;
	public int				itemHeight = 130;
	public int				itemWidth = 130;
	/// <summary>
	/// The nominal visible size of one cell's content. It is used to compute margins inside the
	/// larger cell slot.
	/// </summary>
	private int				_itemNetSize = 100;
	public int				superiorHeight = 180;
	public int				superiorWidth = 180;
	public float			visibleItemScale = 1f;
	public GameObject 		itemTemplate;
	public GameObject 		superiorTemplate;
	
	private List<CalendarItem>	_itemList = new List<CalendarItem>();
	private List<GameObject> 	_rowContainers = new List<GameObject>();
	/// <summary>
	/// Half the spare space in a cell slot: (130-100)/2 = 15 with the default sizes.
	/// </summary>
	private int					_itemOffset;
	private bool				hasSuperiorItem;
	private int					colliderHeight;
	private int					colliderWidth;
	
	private CalendarItem		_superiorItem;
	private TextMesh			title_TM;
	private TextMesh			message_TM;
	/// <summary>
	/// Guards SetupCalendar so that it can run only once on this instance.
	/// </summary>
	private bool				done;
	private System.Action		onBannerReady;
	private bool				bannerReady;
	public	GameObject			dbObject;
	private float				_titleHeight;
	
	private void Start () {
		
	}
	
	public void SetupCalendar (GameJSON.SevenDaysListData json = null) {
		if (done) return;
		done = true;
		
		// Closing the detail dialog resets its scale to 1 and then tweens it to zero over 0.3
		// seconds.
		subDialogBTN.onTap = delegate {
			showDetailDialog.transform.localScale = new Vector3(1f, 1f, 1f);
			iTween.ScaleTo(showDetailDialog.gameObject, Vector3.zero, 0.3f);
			Debug.Log ("showDetailDialog:"+showDetailDialog.name);
		};
		
		List<CalendarItemData>	tempData = new List<CalendarItemData>();
		for(int i=0;i<json.data.rewards.Length;i++)
		{
			int monsterID = 0;
			// A null or empty monster image string leaves the ID at 0, which selects the
			// non-monster icon path.
			if(!string.IsNullOrEmpty(json.data.rewards[i].rewardImageMonster)){
				monsterID = System.Convert.ToInt32(json.data.rewards[i].rewardImageMonster);
			}
			// Days are 1-based. Day i+1 is the current day when it equals json.data.currentDay.
			tempData.Add (new CalendarItemData(
				i+1,
				json.data.rewards[i].rewardHeading,
				json.data.rewards[i].rewardImage,
				(Reward.Type)json.data.rewards[i].rewardType,
				json.data.rewards[i].isChecked ? CalendarItem.ITEM_STATE.ENABLE : CalendarItem.ITEM_STATE.DISABLE,
				(json.data.currentDay == (i+1) ? true : false),
				monsterID,
				json.data.rewards[i].rewardValue,
				json.data.rewards[i].extraValue,
				json.data.rewards[i].title,
				json.data.currentDay
			));
		}
		
		SetupItems(tempData, true);
		SetTitle(json.data.heading, 40, 1f, 400f);
	}
	
	public void OnBannerReady (System.Action onBannerReady){
		// The callback fires immediately when there is no banner or it is already loaded.
		// Otherwise only the latest callback is kept, for SuperiorDownloadDone.
		if(_superiorItem == null || bannerReady) {
			onBannerReady();
		}else{
			this.onBannerReady = onBannerReady;
		}
	}
	
	public void SetDialogBuilder(Transform dialogTransform){
		PopUpDialog dialog = dialogTransform.gameObject.GetComponent<PopUpDialog>();
		tk2dBaseSprite popupBackground = dialog.base_GO.GetComponent<tk2dBaseSprite>();
		popupBackground.color = new Color(popupBackground.color.r, popupBackground.color.g, popupBackground.color.b, 0.9f);
		// Only the first child named "top" (ignoring case) takes the popup's new 0.9 alpha color.
		for(int i = 0; i < popupBackground.transform.GetChildCount(); i++){
			if(popupBackground.transform.GetChild(i).name.ToLower() == "top"){
				popupBackground.transform.GetChild(i).gameObject.GetComponent<tk2dBaseSprite>().color = popupBackground.color;
				break;
			}
		}
		
		// Each item receives the popup as its dbObject, which is the object the card-tap bounce
		// scales.
		foreach(CalendarItem item in _itemList){
			item.SetButton(dialog.gameObject, showDetailDialog, delegate { 
				                               
			});
		}
	}
	
	public void SetTitle (string title, int fontSize = 36, float lineSpacing = 1f, float lineLength = 400f){
		title_TM = Common.AddLabel(title, fontSize, lineSpacing, lineLength);
		title_TM.gameObject.name = "Title_TM";
		_titleHeight = GetLabelOffset(title_TM);
		Vector3 pos = title_TM.transform.localPosition;
		// The separator sits fontSize+10 units below the title's position.
		separator.transform.localPosition = new Vector3(pos.x, pos.y - (fontSize + 10), pos.z);
		if(_superiorItem != null){
			// The banner and the items both move down below the title. The items get an extra 30
			// units of gap.
			_superiorItem.transform.localPosition -= new Vector3(0f, _titleHeight, 0f);
		}
		
		SetItemsLocalPosition(_titleHeight + 30f);
	}
	
	public void AddMessage (string message, int fontSize = 28, float lineSpacing = 1.2f, float lineLength = 400f){
		message_TM = Common.AddLabel(message, fontSize, lineSpacing, lineLength);
		message_TM.gameObject.name = "Message_TM";
		float messageHeight = GetLabelOffset(message_TM);
		if(hasSuperiorItem){
			// Below a banner, the message drops by the banner height plus the banner's depth,
			// minus 40. Below only a title, it drops past the title and adds 30 units to both the
			// shift and the collider.
			message_TM.transform.localPosition += new Vector3(0f, -1f * (superiorHeight + Mathf.Abs(_superiorItem.transform.localPosition.y) - 40f), 0f);
			Debug.Log("[Bounds] (Center:"+_superiorItem.icon.renderer.bounds.center+") (Entents:"+_superiorItem.icon.renderer.bounds.extents+")");
		} else if(title_TM != null){
			message_TM.transform.localPosition += new Vector3(0f, -1f * (_titleHeight + Mathf.Abs(title_TM.transform.localPosition.y)), 0f);
			messageHeight += 30f;
			colliderHeight += 30;
		}
		
		SetItemsLocalPosition(messageHeight);
		// The collider is trimmed by 40 after the message's own height was added in
		// GetLabelOffset.
		SetCollider(colliderWidth, colliderHeight - 40);
	}	
	
	private void SetItemsLocalPosition (float heightOffset){
		for(int i=0; i<_itemList.Count; i++){
			_itemList[i].transform.localPosition -= new Vector3(0f, heightOffset, 0f);
		}
	}
	
	private float GetLabelOffset (TextMesh textMesh, float paragraphSpaceing = 0f){
		// Parents the label and centers it on the current width. It then grows colliderHeight by
		// the label's measured height and resizes the panel collider.
		textMesh.transform.parent = this.transform;
		textMesh.transform.localPosition = new Vector3(colliderWidth/2, 0f, 0f);
		Vector3 labelSize = SetLabelCollider(textMesh);
		float heightOffset = labelSize.y + paragraphSpaceing;
		colliderHeight += (int)heightOffset;
		SetCollider(colliderWidth, colliderHeight);
		return heightOffset;
	}

	
	private Vector3 SetLabelCollider (TextMesh textMesh){
		BoxCollider bc = textMesh.gameObject.AddComponent<BoxCollider>();
		Bounds bound = textMesh.renderer.bounds;
		// The box is centered one extent below the label's origin, so it covers the area beneath
		// it. The returned size y is the full rendered height.
		bc.center = new Vector3(bound.extents.x * 0f, bound.extents.y * -1f, bound.extents.z);
		bc.size = new Vector3(bound.extents.x * 2f, bound.extents.y * 2f, 1f);
		return bc.size;
	}
	
	public void	AddSuperiorItem (CalendarItemData superiorData = null){
		if(superiorData == null) {
			Debug.Log("item is Null!!");
			return;
		}
		
		hasSuperiorItem = true;
		// The banner is placed at the origin, adds superiorHeight to the panel, and widens the
		// panel to superiorWidth when that is larger.
		_itemOffset = (itemWidth - _itemNetSize)/2;
		GameObject newInstance = Instantiate(superiorTemplate, Vector3.zero, Quaternion.identity) as GameObject;
		_superiorItem = newInstance.GetComponent<CalendarItem>();
		_superiorItem.transform.parent = transform;
		_superiorItem.transform.localPosition = new Vector3(0f, 0f, 0f);
		_superiorItem.gameObject.name = "SuperiorItem_Poster";
		colliderHeight += superiorHeight;
		if(superiorWidth > colliderWidth) colliderWidth = superiorWidth;
		SetCollider(colliderWidth, colliderHeight, _itemOffset);
		
		// A URL banner is ready only after its download. A banner without a URL is ready at once.
		if(superiorData.iconUrl != string.Empty) {
			_superiorItem.Setup(superiorData, 0, delegate(Texture2D returnTexture) {
				SuperiorDownloadDone(returnTexture);
			}, true);
		} else {
			_superiorItem.SetupWithOutUrl(superiorData);
			bannerReady = true;
		}
		// Banner scale is superiorHeight/itemHeight, which is 180/130 ≈ 1.385 with the defaults.
		_superiorItem.transform.localScale *= ((float)superiorHeight/(float)itemHeight);
		
		SetSuperiorLocalPosition();
		// Items already created move down by the banner height. SetupItems builds the same offset
		// into rows it creates later.
		SetItemsLocalPosition(superiorHeight);
	}
	
	private void SuperiorDownloadDone (Texture2D iconTexture) {
		if(hasSuperiorItem){
			// A wide image enlarges the banner by width/height. For example, 300x150 doubles its
			// scale. It is then re-centered.
			if(iconTexture.height < iconTexture.width){
				float heightRatio = (float)(iconTexture.height)/(float)(iconTexture.width);
				_superiorItem.transform.localScale /= heightRatio;
				SetSuperiorLocalPosition();
			}
		}
		bannerReady = true;
		if(onBannerReady != null) onBannerReady();
	}
	
	private void SetSuperiorLocalPosition (){
		if(!hasSuperiorItem) return;
		float scale = _superiorItem.transform.localScale.x;
		// Centers a 100-unit cell scaled by scale. With width 520 and scale 1.385, x = 260-69.25 =
		// 190.75.
		_superiorItem.transform.localPosition = new Vector3(colliderWidth/2 - (_itemNetSize*scale)/2, _superiorItem.transform.localPosition.y, 0f);
	}
	
	private void SetCollider (int colliderWidth, int colliderHeight, int offset = 0){
		BoxCollider		boxCollider;
		boxCollider = gameObject.GetComponent<BoxCollider>();
		if(boxCollider != null){
			// The center is half a width right and half a height down, so the box spans right and
			// downward from the panel's origin. Nothing happens when the panel has no BoxCollider.
			boxCollider.center = new Vector3(colliderWidth/2- offset*0f, -1f * colliderHeight/2, 0f);
			boxCollider.size = new Vector3(colliderWidth, colliderHeight, 1f);
		}
	}
	
	public void	SetupItems (List<CalendarItemData> itemData = null, bool isCenter = false){
		if(itemData == null) {
			Debug.Log("itemData is Null!!");
			return;
		}
		_itemOffset = (itemWidth - _itemNetSize)/2;
		int heightOffsetPerRow = 0;
		// This is the row count. 7 items at 4 per row gives 2 rows, which add 260 to
		// colliderHeight and give a width of max(520, 180) = 520.
		int perRow = Mathf.CeilToInt(itemData.Count/(float)itemPerRow);
		int dataCount = 0;
		
		colliderHeight += (itemHeight * perRow);
		if(itemWidth * itemPerRow > superiorWidth) {
			colliderWidth = (itemWidth * itemPerRow);
		} else {
			colliderWidth = superiorWidth;
		}
		SetCollider(colliderWidth,  colliderHeight, _itemOffset);
		
		if(hasSuperiorItem){
			SetSuperiorLocalPosition();
		}
		
		for(int i=0;i<perRow;i++){
			// Rows step down by itemHeight. They also start below the banner when one exists.
			heightOffsetPerRow = (-1 * itemHeight) * i - (hasSuperiorItem ? superiorHeight : 0);
			// A visibleItemScale above 1 shifts the row left by half the extra size. Scale 1.2
			// gives (120-100)/2 = 10.
			float distanceFromCenter = ((_itemNetSize * visibleItemScale) - _itemNetSize)/2f;
			GameObject rowContainer = new GameObject();
			_rowContainers.Add(rowContainer);
			rowContainer.transform.parent = transform;
			rowContainer.transform.localPosition = new Vector3(-1f * distanceFromCenter, 0f, 0f);
			rowContainer.name = "Row" + (i + 1);
			
			for(int j = 0; j < itemPerRow; j++){
				GameObject newInstance = Instantiate(itemTemplate, Vector3.zero, Quaternion.identity) as GameObject;
				CalendarItem	tempItem = newInstance.GetComponent<CalendarItem>();
				
				tempItem.transform.parent = rowContainer.transform;
				tempItem.transform.localPosition = new Vector3((itemWidth * j), heightOffsetPerRow, 0f);
				tempItem.transform.localScale = new Vector3(visibleItemScale, visibleItemScale, 1f);
				_itemList.Add(tempItem);
				tempItem.SetSubIconButton(delegate { 
				                               
				});
				
				// Items are consumed in order. The inner loop stops after the last one, so the
				// last row may hold fewer cells.
				CalendarItemData itemObj = itemData[dataCount];
				if(itemObj.iconUrl != string.Empty){
					tempItem.Setup(itemObj, _itemOffset);
					dataCount++;
					if(dataCount >= itemData.Count) break;
				} else {
					tempItem.SetupWithOutUrl(itemObj, _itemOffset);
					if(itemObj.isCurrentDay){
						tempItem.PlayCheckedAnimation();
					}
					dataCount++;
					if(dataCount >= itemData.Count) break;
				}
			}
		}
		if(isCenter){
			// The last row is shifted right to center its cells. With 3 of 4 cells, the offset is
			// (4-3)*130/2 = 65.
			int itemCount = _rowContainers[_rowContainers.Count-1].transform.GetChildCount();
			int offset = ((itemPerRow-itemCount) * itemWidth)/2;
			_rowContainers[_rowContainers.Count-1].transform.localPosition += new Vector3(offset, 0f, 0f);
		}	
		
		// The last cell created gets the circular border marking the grand reward.
		_itemList[_itemList.Count-1].SetThisGrandItem(true);
	}
}
