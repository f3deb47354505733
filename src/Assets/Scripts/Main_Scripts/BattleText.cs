using UnityEngine;

// "Battle n/m" across the enemy area for a moment when a wave begins.
public class BattleText : MonoBehaviour
{
	const float showTime = 1.5f;

	static BattleText _instance;

	TextMesh _text;
	Renderer _renderer;
	float _timeLeft;

	// Made on the text layer the first time it is asked for.
	public static BattleText instance
	{
		get
		{
			if (_instance == null)
			{
				GUILib.startGUILayer((int)GUIDepthLayer.textLayer);
				Transform t = GUILib.addText(0, 0.2f, 1, 0.05f, string.Empty, 0.1f, TextAnchor.MiddleCenter);
				GUILib.endGUILayer();
				_instance = t.gameObject.AddComponent<BattleText>();
				_instance.name = "BattleText";
				_instance._text = GUILibObject.tmpTextMesh;
				_instance._renderer = GUILibObject.tmpR;
				_instance._renderer.enabled = false;
				_instance.enabled = false;
			}
			return _instance;
		}
	}

	public void UpdateRound(int current, int total)
	{
		_text.text = "Battle " + current + "/" + total;
		_renderer.enabled = true;
		_timeLeft = showTime;
		enabled = true;
	}

	void Update()
	{
		_timeLeft -= Time.deltaTime;
		if (_timeLeft <= 0)
		{
			_renderer.enabled = false;
			enabled = false;
		}
	}
}
