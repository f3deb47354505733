/*
 * Fills a scroll menu row from a Content object: title, panel style, badge count, icon and an
 * optional bonus line. The badge and icon are created on the first _Init and reused when the row
 * is filled again. The title's original size and position are captured once, so a row can switch
 * between the bonus and no-bonus layouts.
 */
using UnityEngine;

public class ScrollMenuOptionWithIcon : ScrollMenuOption
{
	public class Content
	{
		public string title;
		public MenuIcon.IconType iconType;
		public bool isSpecial;
		public int badgeCount;
		public Game.Bonus bonus;
		
		public Content(string title, MenuIcon.IconType iconType, bool isSpecial = false, int badgeCount = 0)
		{
			this.title = title;
			this.iconType = iconType;
			this.isSpecial = isSpecial;
			this.badgeCount = badgeCount;
			this.bonus = new Game.Bonus();
		}
		/// <summary>
		/// The isDiamond argument is stored in isSpecial, so it selects the same panel style.
		/// </summary>
		public Content(string title, MenuIcon.IconType iconType, Game.Bonus bonus, bool isDiamond = false, int badgeCount = 0)
		{
			this.title = title;
			this.iconType = iconType;
			this.isSpecial = isDiamond;
			this.badgeCount = badgeCount;
			this.bonus = bonus;
		}
	}
	
	public TextContent title_TC;
	public TextContent bonus_TC;
	
	public GameObject bonusConcave_GO;
	
	private Badge badge;
	private MenuIcon menuIcon;
	private Content _content;
	private bool _titleDefaultsSaved;
	private float _titleCharacterSize;
	private Vector3 _titleLocalPosition;
	
	public string title
	{
		set { title_TC.Text = value; }
	}
	public bool isSpecial
	{
		set {
			if(value == false)
				_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_A;
			else
				_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_C;
		}
	}
	public string bonus
	{
		set
		{
			bonus_TC.Text = Common.ColorText(value, 255, 255, 128, 255); //(255, 255, 128)
		}
	}
	
	/// <summary>
	/// data must be a Content; the as cast yields null for any other type.
	/// </summary>
	protected override void _Init ()
	{
		_content = data as Content;
		
		title = _content.title;
		
		isSpecial = _content.isSpecial;
		
		if(badge == null)
		{
			badge = ResourcesManager.PrefabLoader.Load<Badge>(ResourcesManager.PrefabLoader.ID.Badge_Prefab);
			badge.transform.parent = transform;
			badge.transform.localPosition = new Vector3(530, -60, -5);
			badge.transform.localScale = new Vector3(0.9f, 0.9f, 1);
		}
		badge.SetBadge(_content.badgeCount);
		
		if(menuIcon == null)
		{
			menuIcon = MenuIcon.Create(_content.iconType);
		}
		else
		{
			menuIcon.Init(_content.iconType);
		}
		
		// Saved before either branch below changes the title, so later calls restore the prefab's
		// values and not a resized one.
		if(!_titleDefaultsSaved)
		{
			_titleCharacterSize = title_TC.textmesh.characterSize;
			_titleLocalPosition = title_TC.gameObject.transform.localPosition;
			_titleDefaultsSaved = true;
		}
		
		// Stops any running text toggle on the bonus text before that text is shown or hidden.
		PresetAnimation.TextToggle.Stop(bonus_TC, string.Empty);
		if(_content.bonus.isAvailable)
		{
			bonusConcave_GO.SetActive(true);
			bonus = _content.bonus.title;
			
			title_TC.textmesh.characterSize = _titleCharacterSize;
			title_TC.gameObject.transform.localPosition = _titleLocalPosition;
		}
		else
		{
			bonusConcave_GO.SetActive(false);
			
			// Without a bonus line, the title takes the freed space with a fixed size and
			// position.
			title_TC.textmesh.characterSize = 12.5f;
			title_TC.gameObject.transform.localPosition = new Vector3(-140, -2, -30);
		}
		
		_panel.SetIcon(menuIcon.gameObject);
	}
}
