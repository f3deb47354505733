/*
 * Reveals world-map zones one at a time. Setup reads the highest completed floor and the
 * persistent Game.runtimeData.cloudDisappearedCount, and may create one cloud for the next zone
 * while advancing the counter. Run then plays that zone's cutscene, animates the cloud away and
 * destroys it. A counter of CLOUD_COUNT (6) means every reveal has been done, and Setup then does
 * nothing. Run relies on the state Setup left, so Setup has to run first.
 */
using UnityEngine;
using System;
using TOS;

public class WorldMap_Cloud_Controller : MonoBehaviour
{
	public readonly int CLOUD_COUNT = 6;
	public GameObject[] p_clouds;

	public GameObject activeCloud;
	public System.Action AfterAction;

	private WorldMap_Cloud _cloud;

	/// <summary>
	/// The zone passed to CreateNewZone in Run.
	/// </summary>
	private Zone.Type activeClouldZone;

	public bool shouldOmitCloud = false;

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {

	}

	public void Setup() {
		Watchdog.Log("Game.runtimeData.cloudDisappearedCount: " + Game.runtimeData.cloudDisappearedCount);
		if(Game.runtimeData.cloudDisappearedCount < CLOUD_COUNT) {
			// Completing any of the listed extra floors forces the counter to CLOUD_COUNT. Because
			// those ids exceed 88, the result then matches no case below and no cloud is created.
			int maxCompletedFlorId = MaxCompletedFloorWithin(88, new int[] { 334, 338, 342, 346, 350, 354 });
		    Watchdog.Log("Max Floor ID: " + maxCompletedFlorId);
			shouldOmitCloud = false;
			// Only the exact values 8, 11, 14, 17, 20 and 88 act, so a maximum of 9 does nothing.
			// Each case checks that the counter has not passed its stage: with counter 0 and
			// maximum 11, cloud 0 is skipped, cloud 1 is shown and the counter becomes 2.
			switch(maxCompletedFlorId)
			{
				case 8:
					if(Game.runtimeData.cloudDisappearedCount == 0) {
						Game.runtimeData.cloudDisappearedCount = 1;
						// The cloud is parented to this controller at z 350, and activeCloud keeps
						// it for Run.
						activeCloud = (GameObject) Instantiate(p_clouds[0]);
						activeCloud.transform.parent = this.gameObject.transform;
						activeCloud.transform.localPosition = new Vector3(0,0,350);
						activeClouldZone = Zone.Type.WATER;
					}
				break;
				case 11:
					if(Game.runtimeData.cloudDisappearedCount <= 1) {
						Game.runtimeData.cloudDisappearedCount = 2;
						activeCloud = (GameObject) Instantiate(p_clouds[1]);
						activeCloud.transform.parent = this.gameObject.transform;
						activeCloud.transform.localPosition = new Vector3(0,0,350);
						activeClouldZone = Zone.Type.FIRE;
					}
				break;
				case 14:
					if(Game.runtimeData.cloudDisappearedCount <= 2) {
						Game.runtimeData.cloudDisappearedCount = 3;
						activeCloud = (GameObject) Instantiate(p_clouds[2]);
						activeCloud.transform.parent = this.gameObject.transform;
						activeCloud.transform.localPosition = new Vector3(0,0,350);
						activeClouldZone = Zone.Type.EARTH;
					}
				break;
				case 17:
					if(Game.runtimeData.cloudDisappearedCount <= 3) {
						Game.runtimeData.cloudDisappearedCount = 4;
						activeCloud = (GameObject) Instantiate(p_clouds[3]);
						activeCloud.transform.parent = this.gameObject.transform;
						activeCloud.transform.localPosition = new Vector3(0,0,350);
						activeClouldZone = Zone.Type.LIGHT;
					}
				break;
				case 20:
					if(Game.runtimeData.cloudDisappearedCount <= 4) {
						Game.runtimeData.cloudDisappearedCount = 5;
						activeCloud = (GameObject) Instantiate(p_clouds[4]);
						activeCloud.transform.parent = this.gameObject.transform;
						activeCloud.transform.localPosition = new Vector3(0,0,350);
						activeClouldZone = Zone.Type.DARK;
					}
				break;
				case 88:
					// Below config version 3, the final stage only sets the counter. Otherwise it
					// needs zones[8] to be available, plays a cutscene with no cloud
					// (shouldOmitCloud), and sets AfterAction to show a dialog once and then clear
					// itself.
					if(Core.Config.VERSION < 3)
					{
						Game.runtimeData.cloudDisappearedCount = 6;
					}
					else
					{
						if(Game.runtimeData.cloudDisappearedCount <= 5 && Game.database.zones[8].isAvailable)
						{
							Game.runtimeData.cloudDisappearedCount = 6;
							shouldOmitCloud = true;
							activeClouldZone = Zone.Type.STORY;							
							AfterAction = delegate()
							{
								DialogBuilder diagBuilder = new DialogBuilder(Locale.t("DIALOG_279"));
							    diagBuilder.Show(false);
								AfterAction = null;
							};
						}
					}

				break;
			}
			if(activeCloud != null) 
				_cloud = activeCloud.GetComponent<WorldMap_Cloud>();
		}
	}

	/// <summary>
	/// The cloud is destroyed only after the cutscene's callback and the cloud's fade-out have both
	/// finished.
	/// </summary>
	public void Run() {
		if(activeCloud != null) {
			CutsceneAnimationController.CreateNewZone(activeClouldZone, delegate() {
				activeCloud.GetComponent<WorldMap_Cloud>().Disappear(delegate(){
					Destroy(activeCloud.gameObject);
				});
			});
		}
		if(shouldOmitCloud)
		{
			CutsceneAnimationController.CreateNewZone(activeClouldZone, AfterAction);
		}

	}

	public void FadeTo(float v) {
		if(_cloud != null) {
			_cloud.FadeTo(v);
		}
	}

	/// <summary>
	/// Highest completed floor id up to 20, or 0 when there is none.
	/// </summary>
	public int MaxCompletedFloor() {
		int floorId = 0;
		foreach(int completedFloorId in Game.runtimeData.completedFloorIds) {
			if(completedFloorId > 20) continue;
			if(floorId < completedFloorId) {
				floorId = completedFloorId;
			}
		}
		return floorId;
	}

	public int MaxCompletedFloorWithin(int limit) {
		int floorId = 0;
		foreach(int completedFloorId in Game.runtimeData.completedFloorIds) {
			if(completedFloorId > limit) continue;
			if(floorId < completedFloorId) {
				floorId = completedFloorId;
			}
		}
		return floorId;
	}

	/// <summary>
	/// Beyond the limit check, any completed id in extras becomes the candidate even though it
	/// exceeds the limit, and the counter is set to CLOUD_COUNT as a side effect.
	/// </summary>
	public int MaxCompletedFloorWithin(int limit, int[] extras) {
		int floorId = 0;
		foreach(int completedFloorId in Game.runtimeData.completedFloorIds) {
			for(int i=0; i<extras.Length; ++i) {
				if(completedFloorId == extras[i]) {
					floorId = completedFloorId;
					Game.runtimeData.cloudDisappearedCount = CLOUD_COUNT;
					break;
				}
			}

			if(completedFloorId > limit) continue;
			if(floorId < completedFloorId) {
				floorId = completedFloorId;
			}
		}
		return floorId;
	}
}
