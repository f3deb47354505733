/*
 * Setup writes the message, moves the text to local y 0 and measures its rendered height; only
 * text taller than the frame sprite gets an iScroll. A finger down on the drag area then adds
 * global move and up handlers that pass finger positions, made relative by SF.getRelativeVector,
 * to the iScroll. Finger up removes those handlers again, and Update steps the iScroll every
 * frame.
 */
using UnityEngine;

// A long message in a framed panel: the text scrolls up and down under the finger, seen through its own camera.
public class ScrollMessage : MonoBehaviour
{
	public ContainerObject container;
	public Camera scrollCamera;
	public tk2dSlicedSprite sprite;
	public TextContent message_TC;
	public Button dragArea_Btn;

	private iScroll _iScroll;

	public static ScrollMessage CreateBig()
	{
		return (Instantiate(Core.globalPrefab.ScrollMessage_Big) as GameObject).GetComponent<ScrollMessage>();
	}

	public void Setup(string message)
	{
		message_TC.Text = message;
		message_TC.Commit();
		message_TC.transform.localPosition = new Vector3(message_TC.transform.localPosition.x, 0f, message_TC.transform.localPosition.z);
		float textHeight = message_TC.renderer.bounds.size.y;
		// E.g. text 3 high in a sprite 2 high scrolls; text that fits leaves _iScroll null, so
		// finger down and Update do nothing.
		_iScroll = textHeight > sprite.dimensions.y ? new iScroll(message_TC.gameObject, textHeight, sprite.dimensions.y, null) : null;
		dragArea_Btn.onFingerDown = _OnFingerDown;
	}

	public void OnEnter()
	{
		container.OnEnter();
	}

	public void OnExit()
	{
		container.OnExit();
	}

	private void _OnFingerDown(Vector2 fingerPos)
	{
		if (_iScroll != null)
		{
			iTouch.onGlobalFingerMove += _OnFingerMove;
			iTouch.onGlobalFingerUp += _OnFingerUp;
			_iScroll.OnFingerDown(SF.getRelativeVector(fingerPos));
		}
	}

	private void _OnFingerMove(Vector2 fingerPos)
	{
		_iScroll.OnFingerMove(SF.getRelativeVector(fingerPos));
	}

	private void _OnFingerUp()
	{
		iTouch.onGlobalFingerMove -= _OnFingerMove;
		iTouch.onGlobalFingerUp -= _OnFingerUp;
		_iScroll.OnFingerUp();
	}

	private void Update()
	{
		if (_iScroll != null)
		{
			_iScroll.OnUpdate();
		}
	}

	/// <summary>
	/// Takes the global handlers off in case the panel goes while a finger is still down.
	/// </summary>
	private void OnDestroy()
	{
		iTouch.onGlobalFingerMove -= _OnFingerMove;
		iTouch.onGlobalFingerUp -= _OnFingerUp;
	}
}
