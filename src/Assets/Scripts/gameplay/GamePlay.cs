using UnityEngine;

// The battle scene's hub: one per game, holding the skill effect player and the HP bar assets of the scene.
public class GamePlay : MonoBehaviour
{
	static GamePlay _instance;

	public SkillEffect skillEffect = new SkillEffect();
	public MitarixAsset mitarixAsset;

	// The scene's GamePlay, or a new one when the scene has none yet.
	public static GamePlay getInstance()
	{
		if (_instance == null)
		{
			// AddComponent runs Awake at once, which also stores the new instance.
			_instance = new GameObject("GamePlay").AddComponent<GamePlay>();
		}
		return _instance;
	}

	/// <summary>
	/// The most recently woken GamePlay replaces any earlier one.
	/// </summary>
	void Awake()
	{
		_instance = this;
	}
}
