/*
 * Holds one shared filter panel where the player toggles up to five filter flags, and reports each
 * change through a callback. The static entry points all go through _instance, which loads the
 * prefab and runs _Init on first use. Show registers the onUpdate callback that taps and Clear
 * report to, and Dismiss drops it. Each tap updates the currentFilterType bitmask and the
 * selectedButtons list together, then _UpdateResult rebuilds the row of result icons and resizes
 * the panel. Callers read the mask through GetFilters and the IsFiltering checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InventoryFilter : iMonoBehaviour
{
	/// <summary>
	/// Mask of the five element flags; _ItemTap drops all of them at once when every one is set.
	/// </summary>
	private static InventoryFilter.FilterType elementFilters = InventoryFilter.FilterType.Fire | InventoryFilter.FilterType.Water | InventoryFilter.FilterType.Earth | InventoryFilter.FilterType.Holy | InventoryFilter.FilterType.Dark;

	/// <summary>
	/// The race group also holds Evolve, Upgrade and Bonus, so IsFilteringRace is true for those
	/// flags too.
	/// </summary>
	private static InventoryFilter.FilterType raceFilters = InventoryFilter.FilterType.God | InventoryFilter.FilterType.Devil | InventoryFilter.FilterType.Human | InventoryFilter.FilterType.Beast | InventoryFilter.FilterType.Dragon | InventoryFilter.FilterType.Fariy | InventoryFilter.FilterType.Evolve | InventoryFilter.FilterType.Upgrade | InventoryFilter.FilterType.Bonus;

	/// <summary>
	/// Cap on selected buttons, and also the number of slots drawn in the result row.
	/// </summary>
	public static readonly int INVENTORT_FILTER_MAX = 5;

	public ContainerObject resultPanel;

	public ContainerObject settingPanel;

	public tk2dSlicedSprite resultPanel_9Sprite;

	public GameObject resultContainer;

	public GameObject resultSample;

	public Button confirm_Button;

	public Button reset_Button;

	public InventoryFilterButton[] inventoryFilterButtons;

	/// <summary>
	/// Holds exactly the buttons whose flags are set in currentFilterType; every change updates
	/// both.
	/// </summary>
	private List<InventoryFilterButton> selectedButtons;

	public InventoryFilterButton currentClearButton;

	private InventoryFilter.FilterType currentFilterType;

	private Action _onUpdate;

	/// <summary>
	/// Created from the prefab and initialised on first access; later reads return the object
	/// stored in Game.runtimeData.
	/// </summary>
	private static InventoryFilter _instance
	{
		get
		{
			if (Game.runtimeData.inventoryFilter == null)
			{
				Game.runtimeData.inventoryFilter = ResourcesManager.PrefabLoader.Load<InventoryFilter>(ResourcesManager.PrefabLoader.ID.InventoryFilter_Prefab, null);
				// _Init must run before any other member is used, since it creates
				// selectedButtons.
				Game.runtimeData.inventoryFilter._Init();
			}
			return Game.runtimeData.inventoryFilter;
		}
	}

	public static void Clear(bool onExit = false)
	{
		InventoryFilter._instance._Clear(onExit);
	}

	public static void Show(Action onUpdate, Action onComplete)
	{
		InventoryFilter._instance._Show(onUpdate, onComplete);
	}

	public static void Dismiss()
	{
		InventoryFilter._instance._Dismiss();
	}

	public static InventoryFilter.FilterType GetFilters()
	{
		return InventoryFilter._instance.currentFilterType;
	}

	public static bool IsFilteringRace()
	{
		// True when at least one race-group bit is set in the current mask.
		return (InventoryFilter._instance.currentFilterType & InventoryFilter.raceFilters) > InventoryFilter.FilterType.None;
	}

	public static bool IsFilteringElement()
	{
		return (InventoryFilter._instance.currentFilterType & InventoryFilter.elementFilters) > InventoryFilter.FilterType.None;
	}

	public static bool IsFiltering()
	{
		return InventoryFilter._instance.currentFilterType != InventoryFilter.FilterType.None;
	}

	private void _Init()
	{
		base.transform.parent = MenuLayer.go.transform;
		base.transform.localScale = Vector3.one;
		base.transform.localPosition = Vector3.zero;
		this.resultPanel.ForceOut(0f);
		this.settingPanel.ForceOut(0f);
		this.selectedButtons = new List<InventoryFilterButton>();
		InventoryFilterButton[] array = this.inventoryFilterButtons;
		for (int i = 0; i < array.Length; i++)
		{
			InventoryFilterButton item = array[i];
			item.selected = false;
			BoxCollider boxCollider = item.gameObject.AddComponent<BoxCollider>();
			boxCollider.center = new Vector3(26f, -26f, 0f);
			boxCollider.size = new Vector3(75f, 75f, 0f);
			// Each closure captures the button of its own iteration, so a tap reports the button
			// that was tapped.
			InventoryFilterButton thisInventoryFilterButton = item;
			item.onTap = delegate
			{
				this._ItemTap(thisInventoryFilterButton);
			};
		}
		this.resultPanel.gameObject.SetActive(false);
		this.settingPanel.gameObject.SetActive(false);
	}

	private void _ItemTap(InventoryFilterButton inventoryFilterButton)
	{
		// Blocks a sixth selection with a sound, while deselecting is still allowed at the cap.
		if (this.selectedButtons.Count >= InventoryFilter.INVENTORT_FILTER_MAX && !inventoryFilterButton.selected && this.selectedButtons.Count > 0)
		{
			AudioController.sfx.Play(TOS.SfxId.MENUITEM_BLOCK);
			return;
		}
		// With nothing selected, _UpdateResult had lit every button, so all are dimmed before the
		// first selection shows.
		if (this.selectedButtons.Count <= 0)
		{
			InventoryFilterButton[] array = this.inventoryFilterButtons;
			for (int i = 0; i < array.Length; i++)
			{
				InventoryFilterButton inventoryFilterButton2 = array[i];
				inventoryFilterButton2.selected = false;
			}
		}
		AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
		if (inventoryFilterButton.selected)
		{
			this.currentFilterType &= ~inventoryFilterButton.type;
			this.selectedButtons.Remove(inventoryFilterButton);
			inventoryFilterButton.selected = false;
		}
		else
		{
			this.currentFilterType |= inventoryFilterButton.type;
			this.selectedButtons.Add(inventoryFilterButton);
			inventoryFilterButton.selected = true;
		}
		// Selecting all five elements counts as no element filter. For example, picking Water,
		// Fire, Earth and Holy and then Dark fills the element mask, so all five buttons are
		// deselected and their bits are cleared.
		if ((this.currentFilterType & InventoryFilter.elementFilters) == InventoryFilter.elementFilters)
		{
			InventoryFilterButton[] array2 = this.inventoryFilterButtons;
			for (int j = 0; j < array2.Length; j++)
			{
				InventoryFilterButton inventoryFilterButton3 = array2[j];
				if ((inventoryFilterButton3.type & InventoryFilter.elementFilters) > InventoryFilter.FilterType.None)
				{
					this.currentFilterType &= ~inventoryFilterButton3.type;
					this.selectedButtons.Remove(inventoryFilterButton3);
					inventoryFilterButton3.selected = false;
				}
			}
		}
		this._UpdateResult(false);
		this._UpdateInventory();
	}

	private void _UpdateResult(bool isViewOnly = false)
	{
		// An empty selection lights every button, showing that nothing is filtered out.
		if (this.selectedButtons.Count <= 0)
		{
			InventoryFilterButton[] array = this.inventoryFilterButtons;
			for (int i = 0; i < array.Length; i++)
			{
				InventoryFilterButton inventoryFilterButton = array[i];
				inventoryFilterButton.selected = true;
			}
		}
		InventoryFilterButton[] array2 = this.inventoryFilterButtons;
		for (int j = 0; j < array2.Length; j++)
		{
			InventoryFilterButton inventoryFilterButton2 = array2[j];
			// At the cap, unselected buttons get the faded Disable look. Below it, reassigning
			// selected reapplies the normal colour and undoes an earlier Disable.
			if (this.selectedButtons.Count >= InventoryFilter.INVENTORT_FILTER_MAX)
			{
				if (!inventoryFilterButton2.selected)
				{
					inventoryFilterButton2.Disable();
				}
			}
			else
			{
				inventoryFilterButton2.selected = inventoryFilterButton2.selected;
			}
		}
		// The two reversals cancel, so the list is sorted by ascending flag value; Fire (2) comes
		// before Dark (0x10).
		this.selectedButtons.Sort((InventoryFilterButton x, InventoryFilterButton y) => ((int)y.type).CompareTo((int)x.type) * -1);
		foreach (Transform transform in this.resultContainer.transform)
		{
			UnityEngine.Object.Destroy(transform.gameObject);
		}
		int num = 0;
		using (List<InventoryFilterButton>.Enumerator enumerator2 = this.selectedButtons.GetEnumerator())
		{
			while (enumerator2.MoveNext())
			{
				InventoryFilterButton inventoryFilterButton3 = enumerator2.Current;
				GameObject gameObject = (UnityEngine.Object.Instantiate(this.resultSample) as GameObject).GetComponent<InventoryFilterButton>().gameObject;
				gameObject.SetActive(true);
				gameObject.transform.parent = this.resultContainer.transform;
				gameObject.transform.localScale = Vector3.one;
				// Result icons are placed 50 units apart in selection order.
				gameObject.transform.localPosition = new Vector3((float)(num * 50), 0f, 0f);
				gameObject.GetComponent<InventoryFilterButton>().icon_Sprite.SetSprite(inventoryFilterButton3.icon_Sprite.spriteId);
				num++;
			}
		}
		// The view-only form, used by Dismiss, shows only the chosen icons, with no empty slots
		// and no reset button.
		if (!isViewOnly)
		{
			while (num < InventoryFilter.INVENTORT_FILTER_MAX)
			{
				GameObject gameObject2 = (UnityEngine.Object.Instantiate(this.resultSample) as GameObject).GetComponent<InventoryFilterButton>().gameObject;
				gameObject2.SetActive(true);
				gameObject2.transform.parent = this.resultContainer.transform;
				gameObject2.transform.localScale = Vector3.one;
				gameObject2.transform.localPosition = new Vector3((float)(num * 50), 0f, 0f);
				gameObject2.GetComponent<InventoryFilterButton>().icon_Sprite.color = new Color(1f, 1f, 1f, 0.5f);
				num++;
			}
			// A copy of the reset button goes after the slots, and tapping it clears the whole
			// filter.
			if (this.selectedButtons.Count > 0)
			{
				GameObject gameObject3 = (UnityEngine.Object.Instantiate(this.reset_Button.gameObject) as GameObject).GetComponent<InventoryFilterButton>().gameObject;
				gameObject3.SetActive(true);
				gameObject3.transform.parent = this.resultContainer.transform;
				gameObject3.transform.localScale = Vector3.one;
				gameObject3.transform.localPosition = new Vector3((float)(num * 50), 0f, 0f);
				InventoryFilterButton component = gameObject3.GetComponent<InventoryFilterButton>();
				BoxCollider boxCollider = component.gameObject.AddComponent<BoxCollider>();
				boxCollider.center = new Vector3(26f, -26f, 0f);
				boxCollider.size = new Vector3(75f, 75f, 0f);
				component.onTap = delegate
				{
					InventoryFilter.Clear(false);
				};
				this.currentClearButton = component;
				num++;
			}
		}
		iTween.Stop(this.resultPanel_9Sprite.gameObject);
		// The width is 150 plus 50 per drawn item. With 2 selected and not view-only, that is 2
		// icons, 3 empty slots and the reset button, so 150 + 6×50 = 450.
		iTween.ValueTo(this.resultPanel_9Sprite.gameObject, iTween.Hash(new object[]
		{
			"from",
			this.resultPanel_9Sprite.dimensions.x,
			"to",
			150f + 50f * (float)num,
			"time",
			0.05f,
			"onupdate",
			new Action<object>(delegate(object newVal)
			{
				this.resultPanel_9Sprite.dimensions = new Vector2((float)newVal, this.resultPanel_9Sprite.dimensions.y);
			})
		}));
	}

	private void _Clear(bool onExit = false)
	{
		this.currentFilterType = InventoryFilter.FilterType.None;
		// On exit, the result panel slides out and is hidden instead of being rebuilt.
		if (onExit)
		{
			// With nothing selected it returns early: the mask is already None and
			// _UpdateInventory is not called.
			if (this.selectedButtons.Count <= 0)
			{
				return;
			}
			this.selectedButtons.ForEach(delegate(InventoryFilterButton selectedButton)
			{
				selectedButton.selected = false;
			});
			this.selectedButtons.Clear();
			this.resultPanel.OnExit(delegate
			{
				this.resultPanel.gameObject.SetActive(false);
			});
		}
		else
		{
			if (this.selectedButtons.Count <= 0)
			{
				return;
			}
			this.selectedButtons.ForEach(delegate(InventoryFilterButton selectedButton)
			{
				selectedButton.selected = false;
			});
			this.selectedButtons.Clear();
			this._UpdateResult(false);
		}
		this._UpdateInventory();
	}

	private void _Show(Action onUpdate, Action onComplete)
	{
		this.resultPanel.gameObject.SetActive(true);
		this.settingPanel.gameObject.SetActive(true);
		this._onUpdate = onUpdate;
		this._UpdateResult(false);
		// Reassigned on each Show, so only the latest onComplete runs.
		this.confirm_Button.onTap = delegate
		{
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
			if (onComplete != null)
			{
				onComplete();
			}
		};
		this.resultPanel.MoveTo(this.resultPanel.TARGET_X, null);
		this.settingPanel.OnEnter(null);
	}

	private void _Dismiss()
	{
		this._onUpdate = null;
		// While filters are active, the result panel stays on screen in view-only form.
		if (this.selectedButtons.Count <= 0)
		{
			this.resultPanel.OnExit(delegate
			{
				this.resultPanel.gameObject.SetActive(false);
			});
		}
		this._UpdateResult(true);
		this.settingPanel.OnExit(delegate
		{
			this.settingPanel.gameObject.SetActive(false);
		});
	}

	/// <summary>
	/// Does nothing after Dismiss, because Dismiss nulls _onUpdate.
	/// </summary>
	private void _UpdateInventory()
	{
		if (this._onUpdate != null)
		{
			this._onUpdate();
		}
	}

	/// <summary>
	/// Each value is a single bit, so a mask can combine several filters; None (0) means no filter.
	/// </summary>
	public enum FilterType
	{
		None = 0,
		Water = 1,
		Fire = 2,
		Earth = 4,
		Holy = 8,
		Dark = 0x10,
		God = 0x20,
		Devil = 0x40,
		Human = 0x80,
		Beast = 0x100,
		Dragon = 0x200,
		Fariy = 0x400,
		Evolve = 0x800,
		Upgrade = 0x1000,
		Bonus = 0x2000
	}
}
