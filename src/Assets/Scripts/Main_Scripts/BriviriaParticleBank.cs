using UnityEngine;

// The battle's effect prefabs, each the Resources prefab "GamePlay/Effects/<field name>" (the per-element rows
// "<field name>_0" .. "<field name>_6"), and the point in front of the battle camera where big effects play.
public class BriviriaParticleBank
{
	static BriviriaParticleBank _instance;

	public static BriviriaParticleBank instance
	{
		get
		{
			if (_instance == null) _instance = new BriviriaParticleBank();
			return _instance;
		}
	}

	public GameObject ApperBossEffect_Prefab = Load("ApperBossEffect_Prefab");
	public GameObject ChangeEle_Prefab = Load("ChangeEle_Prefab");
	public GameObject ComboEffect_PS2 = Load("ComboEffect_PS2");
	public GameObject DropItem = Load("DropItem");
	public GameObject EleBAll_GO = Load("EleBAll_GO");
	public GameObject HitEffectForPlayer = Load("HitEffectForPlayer");
	public GameObject HitEffectForRecover = Load("HitEffectForRecover");
	public GameObject Money_PS = Load("Money_PS");
	public GameObject MonsterPowerUp_Prefab = Load("MonsterPowerUp_Prefab");
	public GameObject Treasure_Prefab = Load("Treasure_Prefab");
	public GameObject comboRing_GO = Load("comboRing_GO");
	public GameObject missTextEffextGO = Load("missTextEffextGO");
	public GameObject physicEffect_go = Load("physicEffect_go");
	public GameObject posisoneffect = Load("posisoneffect");
	public GameObject[] concentrateEffect = LoadRow("concentrateEffect");
	public GameObject[] demoBallEffect = LoadRow("demoBallEffect");
	public GameObject[] effects = LoadRow("effects");
	public GameObject[] effects2 = LoadRow("effects2");
	public GameObject[] smallEffects = LoadRow("smallEffects");

	Transform _effectPos;

	// A point at the battle camera's starting depth, in the middle of its view; it moves and turns with the camera.
	public Transform EffectPos_T
	{
		get
		{
			if (_effectPos == null)
			{
				_effectPos = new GameObject("EffectPos").transform;
				_effectPos.parent = GUI3DLib.myT;
				_effectPos.localPosition = new Vector3(0, 0, 5);
				_effectPos.localRotation = Quaternion.identity;
			}
			return _effectPos;
		}
	}

	static GameObject Load(string name)
	{
		return (GameObject)Resources.Load("GamePlay/Effects/" + name, typeof(GameObject));
	}

	static GameObject[] LoadRow(string name)
	{
		GameObject[] row = new GameObject[Element.numOfElement];
		for (int i = 0; i < row.Length; i++)
		{
			row[i] = Load(name + "_" + i);
		}
		return row;
	}
}
