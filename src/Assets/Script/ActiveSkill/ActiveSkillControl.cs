/*
 * Keeps a static instance on Awake, then initializes active skills and statuses on Start.
 */
using UnityEngine;

public class ActiveSkillControl : MonoBehaviour {
	
	public static ActiveSkillControl instance;

	void Awake(){
		instance = this;
	}

	// Use this for initialization
	void Start () {
		ActiveSkill.InitActiveSkill();
		Status.Init();
	}
}
