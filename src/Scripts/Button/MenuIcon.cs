/*
 * Loads the menu icon prefab and picks its sprite by icon type. An enum value uses the sprite
 * named after that value. A story item, whose type comes from ItemId2Type, looks up its sprite in
 * Game.database.storyItem_SpriteName. Create can also grey a locked icon, isNew shows the new
 * marker, and playSparkAnimation lays a spark effect over the icon.
 */
using System;
using UnityEngine;

// A square menu icon (reward, card rarity, inventory slot, story item ...) that can be tapped like any Button.
public class MenuIcon : Button
{
	public enum IconType
	{
		NONE,
		REWARD,
		REWARD_CARDS,
		REWARD_COIN,
		REWARD_DIAMOND,
		REWARD_FRIEND_POINT,
		REWARD_STAMINA,
		REWARD_EXTEND_BOX,
		REWARD_EXTEND_FRIEND_SLOT,
		REWARD_MISSION,
		REWARD_SHOP,
		CARD_NORMAL,
		CARD_BRONZE,
		CARD_SILVER,
		CARD_GOLD,
		CARD_PLATINUM,
		DIAMOND,
		STAMINA,
		EXTEND_BOX,
		EXTEND_FRIEND_SLOT,
		INVENTORY_NONE,
		INVENTORY_EXTEND,
		INVENTORY_REMOVE,
		INVENTORY_UNKNOWN,
		LUCKYDRAW,
		LUCKYDRAW_FRIEND,
		LUCKYDRAW_FRIEND_SINGLE,
		LUCKYDRAW_FRIEND_MUILT,
		TENCENT_LUCKYDRAW,
		FRIEND_CONFIRM,
		BINDING_NORMAL,
		BINDING_EMAIL,
		BINDING_FACEBOOK,
		BINDING_TWITTER,
		BINDING_SINA
	}

	// A story item's icon type is this plus its item id.
	private const int ITEM_TYPE_BASE = 1000;

	public tk2dSprite texture_Sprite;
	public GameObject new_GO;
	public GameObject sparkAnimation_Prefab;

	private bool _isNew;

	/// <summary>
	/// Setting isNew also shows or hides new_GO; Init sets it to false.
	/// </summary>
	public bool isNew
	{
		get { return _isNew; }
		set
		{
			_isNew = value;
			new_GO.SetActive(value);
		}
	}

	public static MenuIcon Create(IconType type, Transform parent = null, bool isLocked = false)
	{
		MenuIcon icon = ResourcesManager.PrefabLoader.Load<MenuIcon>(ResourcesManager.PrefabLoader.ID.MenuIcon_Prefab, parent);
		icon.Init(type);
		if (isLocked)
		{
			// Init resets the colour to white, so this half-brightness tint for a locked icon has
			// to come after Init, as it does here.
			icon.texture_Sprite.color = new Color(0.5f, 0.5f, 0.5f, 1f);
		}
		return icon;
	}

	public static IconType ItemId2Type(int itemId)
	{
		// For example, item id 7 gives 1007, which is past every named value, so Init treats it as
		// a story item.
		return (IconType)(ITEM_TYPE_BASE + itemId);
	}

	public void Init(IconType type)
	{
		isNew = false;
		texture_Sprite.color = Color.white;
		// NONE only hides the renderer and leaves whatever sprite was set before.
		texture_Sprite.renderer.enabled = type != IconType.NONE;
		if ((int)type >= ITEM_TYPE_BASE)
		{
			// Subtracting the base gives the item id back, which is used as the index into the
			// sprite-name table.
			texture_Sprite.SetSprite(Game.database.storyItem_SpriteName[(int)type - ITEM_TYPE_BASE]);
		}
		else if (type != IconType.NONE)
		{
			// For enum types, the sprite name is the enum name itself, for example REWARD_COIN.
			texture_Sprite.SetSprite(type.ToString());
		}
	}

	public void playSparkAnimation(Action onComplete)
	{
		GameObject spark = Instantiate(sparkAnimation_Prefab) as GameObject;
		spark.transform.parent = transform;
		spark.transform.localPosition = new Vector3(0f, 0f, -5f);
		spark.transform.localScale = Vector3.one;
		spark.GetComponent<CardIcon_SparkAnimation>().Play(onComplete);
	}
}
