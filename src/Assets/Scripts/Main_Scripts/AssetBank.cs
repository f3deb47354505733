using UnityEngine;

// The battle GUI's prefabs, each the Resources prefab "GamePlay/<field name>", loaded when first used.
public class AssetBank
{
	public static GameObject changeElementParticleGO { get { return Load<GameObject>("changeElementParticleGO"); } }
	public static GameObject enemyHPBarGO { get { return Load<GameObject>("enemyHPBarGO"); } }
	public static GameObject playerHPBarGO { get { return Load<GameObject>("playerHPBarGO"); } }
	public static Transform skillInfoBoxT { get { return Load<Transform>("skillInfoBoxT"); } }
	public static Transform skillInfoBoxT2 { get { return Load<Transform>("skillInfoBoxT2"); } }
	public static Transform[] logOnTargetT { get { return new Transform[] { Load<Transform>("logOnTargetT") }; } }
	public static GameObject comboParticle { get { return Load<GameObject>("comboParticle"); } }

	// The inner particles of comboParticle: their start colour is the colour its copies start with.
	public static ParticleSystem comboParticleInner_PS { get { return comboParticle.GetComponentInChildren<ParticleSystem>(); } }

	static T Load<T>(string name) where T : Object
	{
		return (T)Resources.Load("GamePlay/" + name, typeof(T));
	}
}
