/*
 * Drives one scrolling text strip. Update moves the label by a per-frame velocity, while trigger
 * callbacks decide when to append the next message and when to trim text that has scrolled off.
 * Setup sizes the area, records the start and end positions, loads the first message and starts a
 * polling coroutine. RollingMessageBegin calls OnExitBeginPoint when the label leaves the begin
 * marker, and the next message is appended. RollingMessageEnd calls CutScreenOutText when the
 * cutting marker leaves and OnExitEndPoint when the label leaves. Messages are joined with the
 * messager's padding, and a double padding marks where text is cut.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// MessageChecker counts a message as current only strictly between startTime and endTime.
/// GetCurrentMessage and GetNextMessage also accept the two endpoints.
/// </summary>
public class MessageObject
{
	public int startTime;
	public int endTime;
	public string message = string.Empty;

	public MessageObject(string message, int startTime, int endTime)
	{
		this.message = message;
		this.startTime = startTime;
		this.endTime = endTime;
	}
}

public class RollingMessage : MonoBehaviour {
	public TextMesh contentLabel;
	public GameObject cuttingMarker;
	public BoxCollider rollingArea;
	public RollingMessageBegin rollingMessageBegin;
	public GameObject beginGo;
	public GameObject endGo;

	/// <summary>
	/// These are only defaults; Setup overwrites both from the marker positions.
	/// </summary>
	private Vector3 rollingBeginPosition = new Vector3(210, -2, -5);
	private Vector3 rollingEndPosition = new Vector3(-510, -2, -5);
	private bool stopAtLabelBegin = false;
	/// <summary>
	/// Set by CutMessage. It lets the next OnExitEndPoint return without resetting the label,
	/// clearing the flag as it does so.
	/// </summary>
	private bool onCutting = false;

	private RollingMessager _msgr = null;

	// Setting Content width and beginposition enter side
	/// <summary>
	///	 設定內文框寬度，讓跑馬燈內的文字可以在此範圍內跑動
	/// </summary>
	/// <param name="screenWidth">跑馬燈區域的總寬度</param>
	private void SetRollingSize(int screenWidth) {
		// Example: a screenWidth of 640 gives a collider 660 wide, a begin marker at x = 740/2 -
		// 200 = 170 and an end marker at x = -370 - 200 = -570.
		BoxCollider bc = gameObject.GetComponent<BoxCollider>();
		Vector3 previousSize = bc.size;
		bc.size = new Vector3(screenWidth + 20, previousSize.y, previousSize.z);

		Vector3 beginPos = beginGo.transform.localPosition;
		beginGo.transform.localPosition = new Vector3(((screenWidth + 100) / 2) - 200, beginPos.y, beginPos.z);

		Vector3 endPos = endGo.transform.localPosition;
		endGo.transform.localPosition = new Vector3((-1 * (screenWidth + 100) / 2) - 200, endPos.y, endPos.z);
	}

	public void Setup(RollingMessager data, int screenWidth) {
		SetRollingSize(screenWidth);
		// The positions are read after SetRollingSize has moved the markers, so this call order
		// matters. Both are offset by -5 on z.
		rollingBeginPosition = beginGo.transform.localPosition + new Vector3(0, 0, -5);
		rollingEndPosition = endGo.transform.localPosition + new Vector3(0, 0, -5);
		
		_msgr = data;
		// This relies on _msgr being assigned on the line above.
		SetBeginMessageToLabel();

		StartCoroutine(MessageChecker());
	}

	/// <summary>
	/// Checks every 5 seconds for as long as the component runs, restarting itself after each pass.
	/// It looks for any message whose time window contains the current timestamp.
	/// </summary>
	private IEnumerator MessageChecker()
	{
		yield return new WaitForSeconds(5);
		int currTimeStamp = Common.getTimeStamp();
		bool hasMessage = false;

		foreach (MessageObject mo in _msgr.GetMessageList()) {
			if (currTimeStamp > mo.startTime && currTimeStamp < mo.endTime) {
				hasMessage = true;
				break;
			}
		}

		if (hasMessage) {
			if (!_msgr.hasDisplayableMsg) {
				_msgr.hasDisplayableMsg = true;
			}
		}
		else {
			if (!_msgr.hasDisplayableMsg) {
				_msgr.hasDisplayableMsg = false;
			}
		}

		StartCoroutine(MessageChecker());
	}

	private void TestDownloadTxt() {
		string cachePath = Application.persistentDataPath + "/RollingMessage/";
		string fileName = "RollingMessage";
		string url = "http://answers.unity3d.com/questions/12500/how-to-load-html-content.html";
		StartCoroutine(_msgr.DownloadTextContentByWWW(cachePath,
		                                              fileName,
		                                              url, 
		                                              (List<MessageObject> messageObjectList) =>
		{
			// Update displayable messages
			_msgr.SetMessageList(messageObjectList);
		}));
	}

	/// <summary>
	/// The label moves only on the world map view; any other view calls the hide animation every
	/// frame. With no displayable message, text already on the label keeps scrolling, and only an
	/// empty label hides the strip.
	/// </summary>
	private void Update() {
		if (_msgr == null) {
			return;
		}

		if ((ViewController.currentViewIndex == ViewIndex.WORLDMAP_WORLD_MAP)) {
			if (_msgr.hasDisplayableMsg) {
				_msgr.PlayShowAnimation();
				contentLabel.transform.Translate(_msgr.GetRollingSpeed() * Time.deltaTime);
			}
			else {
				if (contentLabel.text.Length <= 0) {
					_msgr.PlayHideAnimation();
				}
				else {
					contentLabel.transform.Translate(_msgr.GetRollingSpeed() * Time.deltaTime);
				}
			}
		}
		else {
			_msgr.PlayHideAnimation();
		}
	}

	/// <summary>
	/// Fits the label's collider to the rendered text. For example, half-extents of (150, 10, 0)
	/// give a collider 300 by 20 by 1, centred at (150, -10, 0).
	/// </summary>
	private void SetRollingCollider() {
		BoxCollider bc = contentLabel.GetComponent<BoxCollider>();
		Bounds bounds = contentLabel.GetComponent<Renderer>().bounds;
		bc.center = new Vector3(bounds.extents.x, bounds.extents.y * -1, bounds.extents.z);
		bc.size = new Vector3(bounds.extents.x * 2, bounds.extents.y * 2, 1);
	}

	// Match [left] on this scene
	private void SetBeginMessageToLabel()
	{
		// In descending mode the first message comes from GetNextMessage(true), which steps the
		// index without counting a loop. Otherwise the entry at the current index is used. A
		// message that has expired or not yet started leaves the label empty.
		if (_msgr.IsInvertDisplay()) {
			MessageObject nextMessage = _msgr.GetNextMessage(true);
			contentLabel.text = nextMessage == null ? string.Empty : _msgr.GetPadding() + nextMessage.message;
		}
		else {
			MessageObject message = _msgr.GetCurrentMessage();
			contentLabel.text = message == null ? string.Empty : _msgr.GetPadding() + _msgr.GetCurrentMessage().message;
		}

		SetRollingCollider();					
		contentLabel.transform.localPosition = rollingBeginPosition;
	}

	/// <summary>
	/// Exits from anything other than cuttingMarker are ignored. With a loop balance of 0 the strip
	/// hides even while messages remain, but the cut still happens.
	/// </summary>
	public void CutScreenOutText(Collider marker) {
		if (marker.gameObject != cuttingMarker) {
			return;
		}

		if ((ViewController.currentViewIndex == ViewIndex.WORLDMAP_WORLD_MAP) &&
			!_msgr.hasDisplayableMsg)
		{
			_msgr.PlayHideAnimation();
		}

		if (_msgr.GetLoopBalance() == 0) {
			_msgr.PlayHideAnimation();
		}

		CutMessage();
	}

	/// <summary>
	/// Appends one padding after the newest message and moves cuttingMarker to the label's rendered
	/// width. The next message appended by OnExitBeginPoint adds another padding, forming the
	/// double padding that CutMessage cuts at. If a double padding is already present, the method
	/// does nothing.
	/// </summary>
	public void MarkCuttingPoint() {
		if (contentLabel.text.Contains(_msgr.GetPadding() + _msgr.GetPadding())) {
			return;
		}

		contentLabel.text += _msgr.GetPadding();
		float x = contentLabel.GetComponent<Renderer>().bounds.extents.x * 2;
		cuttingMarker.transform.localPosition = new Vector3(x, 0, 0);
	}

	/// <summary>
	/// Called when the label leaves the end marker. After a cut it only clears onCutting. Otherwise
	/// it returns the label to the start with empty text and hides the strip when nothing is
	/// displayable.
	/// </summary>
	public void OnExitEndPoint  (Collider leaver) {
		if (onCutting) {
			onCutting = false;
			return;
		}

		contentLabel.transform.localPosition = rollingBeginPosition;
		contentLabel.text = string.Empty;
		SetRollingCollider();

		if (!_msgr.hasDisplayableMsg) {
			_msgr.PlayHideAnimation();
		}
	}

	/// <summary>
	/// Calls GetNextMessage up to once per listed message and stops at the first one inside its
	/// time window. Each call advances the index and may remove an expired entry, which shrinks the
	/// count this loop reads. One more call follows if the list is still non-empty. A null result
	/// marks nothing as displayable and leaves the label unchanged.
	/// </summary>
	public void OnExitBeginPoint(Collider leaver) {
		MessageObject nextMessage = null;
		for (int i = 0; i < _msgr.GetMessageList().Count; i++) {
			nextMessage = _msgr.GetNextMessage();
			if (nextMessage != null) {
				break;
			}
		}
		
		if (_msgr.GetMessageList().Count > 0) {
			if (nextMessage == null) {
				nextMessage = _msgr.GetNextMessage();
			}
		}

		if (nextMessage == null) {
			_msgr.hasDisplayableMsg = false;
			return;
		}
		else {
			if (!_msgr.hasDisplayableMsg) {
				_msgr.hasDisplayableMsg = true;
			}
		}

		contentLabel.text += _msgr.GetPadding() + nextMessage.message;
		MarkCuttingPoint();

		if (stopAtLabelBegin) {
			// If loop for the last, move it left.
			if (_msgr.GetLoopBalance() == 0) {
				iTween.MoveTo(contentLabel.gameObject, iTween.Hash(
					"delay", 2.0f,
					"islocal", true,
					"position", rollingEndPosition,
					"time", 1.0f,
					"easetype", iTween.EaseType.easeInOutBounce
					));
			}
		}

		SetRollingCollider();
	}

	// Matching [left] on this scene
	// Cutting "ScreenOut" Text
	private void CutMessage() {

		// Without other text
		if (!contentLabel.text.Contains(_msgr.GetPadding() + _msgr.GetPadding())) {
			// With no double padding present, the label is left as it is and onCutting stays
			// unset.
			return;
		}

		onCutting = true;
		
		float oldX = 0;
		float newX = 0;
		
		// The width is measured before and after the cut so the label can move right by the
		// removed width, which keeps the remaining text in place. For example, cutting a 500-wide
		// label down to 300 moves it 200 - 5 = 195 units right.
		oldX = contentLabel.GetComponent<Renderer>().bounds.extents.x * 2;
		contentLabel.text = contentLabel.text.Substring(
			contentLabel.text.IndexOf(_msgr.GetPadding() + _msgr.GetPadding()) + _msgr.GetPadding().Length * 2);
		
		Vector3 currentPosition = contentLabel.transform.localPosition;
		newX = contentLabel.GetComponent<Renderer>().bounds.extents.x * 2;
		float dX = oldX - newX;
		contentLabel.transform.localPosition = currentPosition + new Vector3(dX - 5, 0, 0);	// This code will let collider hits the cuttingMarker.
		SetRollingCollider();
	}
}
