using UnityEngine;

// The combo counter over the runestone board: Change shows a new count with a little pop, Flash makes it flash for the
// final count, FadeOut fades it away. comboNum is the count shown, comboCount how many counts were shown this round.
public class TextAni1 : MonoBehaviour
{
	const float popTime = 0.2f;
	const float flashTime = 0.6f;
	const float fadeTime = 0.5f;

	static TextAni1 _instanse;

	public int comboNum;
	public int comboCount;

	TextMesh _text;
	Renderer _renderer;
	float _popLeft;
	float _flashLeft;
	float _fadeLeft;

	// Made on the current GUI layer the first time it is asked for.
	public static TextAni1 instanse
	{
		get
		{
			if (_instanse == null)
			{
				Transform t = GUILib.addText(0, Puzzle.puzzlePartStartY - 0.05f, 1, 0.05f, string.Empty, 0.08f, TextAnchor.MiddleCenter);
				_instanse = t.gameObject.AddComponent<TextAni1>();
				_instanse.name = "ComboText";
				_instanse._text = GUILibObject.tmpTextMesh;
				_instanse._renderer = GUILibObject.tmpR;
				_instanse._renderer.enabled = false;
			}
			return _instanse;
		}
	}

	public void Change(string num)
	{
		// If num is not a number, comboNum becomes 0 but the text still shows num.
		int.TryParse(num, out comboNum);
		comboCount++;
		_text.text = num + " Combo";
		_popLeft = popTime;
	}

	public void enableRenderer()
	{
		_fadeLeft = 0;
		_text.color = Color.white;
		_renderer.enabled = true;
	}

	public void Flash()
	{
		_flashLeft = flashTime;
	}

	public void FadeOut()
	{
		_fadeLeft = fadeTime;
	}

	void Update()
	{
		if (_popLeft > 0)
		{
			_popLeft -= Time.deltaTime;
			// The scale starts at 1.5 and eases to 1 over popTime; with 0.1 s left it is 1.25.
			transform.localScale = Vector3.one * (1 + Mathf.Max(_popLeft, 0) / popTime * 0.5f);
		}
		// Colour restarts from white every frame, so the flash and fade set it fresh and
		// enableRenderer's white is overwritten.
		Color color = Color.white;
		if (_flashLeft > 0)
		{
			_flashLeft -= Time.deltaTime;
			// Flips every tenth of a second: 0.45 s left gives 4, even, so yellow; 0.55 s gives 5,
			// so white.
			color = (int)(_flashLeft * 10) % 2 == 0 ? Color.yellow : Color.white;
		}
		if (_fadeLeft > 0)
		{
			_fadeLeft -= Time.deltaTime;
			color.a = Mathf.Max(_fadeLeft, 0) / fadeTime;
			if (_fadeLeft <= 0)
			{
				_renderer.enabled = false;
			}
		}
		_text.color = color;
	}
}
