/*
 * Holds the display data for one calendar cell. The constructor also derives whether the icon
 * should be dimmed.
 */
using UnityEngine;

public class CalendarItemData {
	public string 			heading = string.Empty;
	public string 			iconUrl = string.Empty;
	
	public Reward.Type 			rewardType;
	public CalendarItem.ITEM_STATE 	itemState;
	public bool					isCurrentDay;
	
	public int 					rewardImageMonster;
	public int 					rewardValue;
	public int 					extraValue;
	public int					currentDay;
	public string 				title = string.Empty;
	public bool					isDimIcon;	
	public CalendarItemData(
		int index,
		string	heading = "", 
		string iconUrl = "", 
		Reward.Type rewardType = default(Reward.Type), 
		CalendarItem.ITEM_STATE itemState = CalendarItem.ITEM_STATE.NONE, 
		bool isCurrentDay = false,
		int rewardImageMonster = 0,
		int rewardValue = 0,
		int extraValue = 0,
		string title = "",
		int currentDay = 0) {
		this.heading = heading;
		this.iconUrl = iconUrl;
		this.rewardType = rewardType;
		this.itemState = itemState;
		this.isCurrentDay = isCurrentDay;
		this.rewardImageMonster = rewardImageMonster;
		this.rewardValue = rewardValue;
		this.extraValue = extraValue;
		this.title = title;
		this.currentDay = currentDay;
		// index is the 1-based day and is not stored. With currentDay 3, an unchecked day 2 is
		// dimmed, while day 3 or day 4 are not.
		if(index < currentDay && itemState == CalendarItem.ITEM_STATE.DISABLE){
			isDimIcon = true;
		}
	}
}
