/*
 * Creates UI objects from prefabs, either loaded from Resources/Prefabs by the name of an ID value
 * or copied from a given GameObject. The copy is placed under the given transform or, when none is
 * given, under a lazily created PrefabLoader object, with its local scale reset to one and local
 * position to zero. The requested component is then returned from the copy.
 */
using TOS;
using UnityEngine;

namespace ResourcesManager
{
	public class PrefabLoader : iMonoBehaviour
	{
		/// <summary>
		/// Each value's name must match a prefab file under Resources/Prefabs, since Load uses
		/// id.ToString() as the path.
		/// </summary>
		public enum ID {
			LuckyDrawFriendOption_Prefab,
			MenuIcon_Prefab,
			GridViewDataCardIcon_Prefab,
			RadioButton_Prefab,
			InventoryFilter_Prefab,
			SortingOptionButton_Prefab,
			Badge_Prefab,
			CardView_Prefab,
			CardViewRareStar_Prefab,
			CardGetAnimation_Prefab,
			CardNewAnimation_Prefab,
			CardChangedAnimation_Prefab,
			EvolutionAnimation_Prefab,
			AudioList_Prefab,
			PresetAnimation_Prefab,
			CardViewBase_Prefab,
			CA_Diamond_Prefab,
			CA_FriendPoint_Prefab,
			CA_FriendSlot_Prefab,
			CA_Gold_Prefab,
			CA_Inventory_Prefab,
			CA_NewZone_Prefab,
			CA_Stamina_Prefab,
			UtilitySlider_Prefab,
			BreakRecordAnimation_Prefab,
			CardLvUpAnimation_Prefab,
			LevelupAnimation_Prefab,
			SkillLvUpAnimation_Prefab,
			StageClearAnimation_Prefab,
			WorldMapBduck_Prefab,
			WorldMapReward_Prefab,
			WorldMapFixedTimeReward_Prefab,
			ScrollMenuOptionRankingUser_Prefab,
			BetterRanking_Prefab,
			DialogShareTA_Prefab,
			Checkbox_Prefab,
			CheckboxOnly_Prefab,
			HintsOnDefeat_Prefab,
			RichButton_Prefab,
			QZoneShare_Prefab,
			RollingMessage_Prefab,
			ChainGroup_Reward_DisabledItem_Prefab,
			Calendar_Prefab
		}

		static PrefabLoader _instance;

		static PrefabLoader instance {
			get {
				if (_instance == null) {
					_instance = TOS.Common.CreateObject<PrefabLoader>("[ResourcesManager.PrefabLoader]");
				}

				return _instance;
			}
		}

		/// <summary>
		/// E.g. CardView_Prefab loads "Prefabs/CardView_Prefab" and names the copy
		/// "[RM]CardView_Prefab"; a missing resource makes Instantiate throw, and a missing
		/// component makes the result null.
		/// </summary>
		public static T Load<T>(ID id, Transform t = null) where T : MonoBehaviour
		{
			GameObject prefab = Instantiate(Resources.Load("Prefabs/" + id.ToString())) as GameObject;
			prefab.name = "[RM]" + id.ToString();

			if (t == null) {
				t = instance.transform;
			}

			// Setting parent keeps the world position, so the local values are reset right after
			// to place the copy at the parent's origin.
			prefab.transform.parent = t.transform;
			prefab.transform.localScale = Vector3.one;
			prefab.transform.localPosition = Vector3.zero;
			return prefab.GetComponent<T>();
		}

		/// <summary>
		/// Unlike the ID overload, the copy keeps the name Unity gives it (the source name with
		/// "(Clone)" appended).
		/// </summary>
		public static T Load<T>(GameObject gameObj, Transform t = null) where T : MonoBehaviour
		{
			GameObject prefab = Instantiate(gameObj) as GameObject;

			if (t == null) {
				t = instance.transform;
			}

			prefab.transform.parent = t.transform;
			prefab.transform.localScale = Vector3.one;
			prefab.transform.localPosition = Vector3.zero;
			return prefab.GetComponent<T>();
		}
	}
}
