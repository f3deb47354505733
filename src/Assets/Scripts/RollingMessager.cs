/*
 * Owns the message list, the time windows, the loop count and the show/hide state of a scrolling
 * strip, and creates the prefab that displays it. The constructor stores the settings, loads
 * RollingMessage_Prefab and passes itself to the RollingMessage component. That component then
 * pulls messages through GetCurrentMessage and GetNextMessage and calls PlayShowAnimation or
 * PlayHideAnimation. Both message reads drop entries whose end time has passed and return null for
 * entries that have not started yet. The strip slides vertically by animMoveLength.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
	
public class RollingMessager {
	/// <summary>
	/// The separator between messages; two in a row mark the cut point in RollingMessage.
	/// </summary>
	private const string padding = "    ";
	private bool isPlayDescending = false;
	/// <summary>
	/// Shared with RollingMessage, which reads and writes this flag to decide whether to show or
	/// hide the strip.
	/// </summary>
	public bool hasDisplayableMsg = false;
	private Vector3 rollingSpeed = Vector3.zero;
	private List<MessageObject> messageObjectList = new List<MessageObject>();
	/// <summary>
	/// A value of -1 leaves the count untouched. A positive value drops by one each time the index
	/// wraps past an end of the list, stopping at 0.
	/// </summary>
	private int loop = -1;
	/// <summary>
	/// In descending mode SetMessageList sets this to Count, so the first GetNextMessage steps it
	/// down to Count - 1.
	/// </summary>
	private int showMessageIndex = 0;
	
	public int animMoveLength = 100;
	/// <summary>
	/// HEADER states slide to and from positive y, and FOOTER states to and from negative y.
	/// </summary>
	public enum DISPLAY_STATE {
		NONE = 0,
		HEADER_IN,
		FOOTER_IN,
		FOOTER_OUT,
		HEADER_OUT
	};
	public DISPLAY_STATE dispState;
	public RollingMessage_Prefab rmPrefab;
	
	/// <param name='screenWidth'>
	/// Screen width.
	/// </param>
	public RollingMessager(List<MessageObject> messageObjectList,
	                       int screenWidth,
	                       Vector3 rollingSpeed,
	                       bool isPlayDescending = false,
	                       int loop = -1) {

		// A null or empty list returns before the prefab is loaded and leaves rmPrefab null. Every
		// method that uses rmPrefab therefore needs a non-empty list at construction.
		if (System.Object.ReferenceEquals(messageObjectList, null) || messageObjectList.Count <= 0) {
			UnityEngine.Debug.LogWarning("[RollingMessager] Message List is Empty!!");
			return;
		}

		this.messageObjectList = messageObjectList;
		this.rollingSpeed = rollingSpeed;
		this.isPlayDescending = isPlayDescending;
		this.loop = loop;

		// Instantiate prefab of rolling message.
		rmPrefab = ResourcesManager.PrefabLoader.Load<RollingMessage_Prefab>(ResourcesManager.PrefabLoader.ID.RollingMessage_Prefab);
		// Setup runs immediately and reads this object, so every field must already be assigned at
		// this point.
		rmPrefab.rm.Setup(this, screenWidth);
	}
	
	/// <summary>
	/// Each sprite keeps its colour and only the alpha is replaced.
	/// </summary>
	public void SetBackgroundAlpha  (float a) {
		rmPrefab.bgSprite.color = new Color(rmPrefab.bgSprite.color.r, 
		                                    rmPrefab.bgSprite.color.g,
		                                    rmPrefab.bgSprite.color.b,
		                                    a);
		
		rmPrefab.bgSprite2.color = new Color(rmPrefab.bgSprite2.color.r,
		                                     rmPrefab.bgSprite2.color.g,
		                                     rmPrefab.bgSprite2.color.b,
		                                     a);
	}
	public void SetTextLabelAnchor(TextAnchor anchor) {
		rmPrefab.rm.contentLabel.anchor = anchor;
	}
	
	/// <summary>
	/// Each state first places the container at its start position, then tweens it over one second.
	/// With animMoveLength 100, HEADER_IN goes from y 100 to 0 and FOOTER_OUT goes from 0 to -100.
	/// NONE only records the state.
	/// </summary>
	public void AnimationInOut(DISPLAY_STATE dispState = DISPLAY_STATE.NONE) {
		this.dispState = dispState;
		switch(this.dispState) {
		case DISPLAY_STATE.NONE:
			break;
		case DISPLAY_STATE.HEADER_IN:
			rmPrefab.container.transform.localPosition = new Vector3(0, animMoveLength, 0);
			iTween.MoveTo(rmPrefab.container, iTween.Hash(
				"delay", 0.0f,
				"islocal", true,
				"position", new Vector3(0, 0, 0),
				"time", 1.0f,
				"easetype", iTween.EaseType.easeInSine
				));
			break;
		case DISPLAY_STATE.HEADER_OUT:
			rmPrefab.container.transform.localPosition = new Vector3(0, 0, 0);
			iTween.MoveTo(rmPrefab.container, iTween.Hash(
				"delay", 0.0f,
				"islocal", true,
				"position", new Vector3(0, animMoveLength, 0),
				"time", 1.0f,
				"easetype", iTween.EaseType.easeOutSine
				));
			break;
		case DISPLAY_STATE.FOOTER_IN:
			rmPrefab.container.transform.localPosition = new Vector3(0, -1 * animMoveLength, 0);
			iTween.MoveTo(rmPrefab.container, iTween.Hash(
				"delay", 0.0f,
				"islocal", true,
				"position", new Vector3(0, 0, 0),
				"time", 1.0f,
				"easetype", iTween.EaseType.easeInSine
				));
			break;
		case DISPLAY_STATE.FOOTER_OUT:
			rmPrefab.container.transform.localPosition = new Vector3(0, 0, 0);
			iTween.MoveTo(rmPrefab.container, iTween.Hash(
				"delay", 0.0f,
				"islocal", true,
				"position", new Vector3(0, -1 * animMoveLength, 0),
				"time", 1.0f,
				"easetype", iTween.EaseType.easeOutSine
				));
			break;
		default:
			break;
		}
	}
	
	// Match [top_bottom] on this scene
	public void PlayShowAnimation() {
		// Acts only from an OUT state, so the per-frame calls from Update start the slide once.
		// From NONE, nothing happens.
		if (dispState == DISPLAY_STATE.FOOTER_OUT) {
			AnimationInOut(DISPLAY_STATE.FOOTER_IN);
		}
		
		if (dispState == DISPLAY_STATE.HEADER_OUT) {
			AnimationInOut(DISPLAY_STATE.HEADER_IN);
		}
	}
	/// <summary>
	/// Acts only from an IN state, so repeated calls start a single slide out.
	/// </summary>
	public void PlayHideAnimation() {
		if (dispState == DISPLAY_STATE.HEADER_IN) {
			AnimationInOut(DISPLAY_STATE.HEADER_OUT);
		}
		
		if (dispState == DISPLAY_STATE.FOOTER_IN) {
			AnimationInOut(DISPLAY_STATE.FOOTER_OUT);
		}
	}
	
	public void SetParent(Transform parent) {
		rmPrefab.transform.parent = parent;
	}
	public void SetLocalPosition(Vector3 localPosition) {
		rmPrefab.transform.localPosition = localPosition;
	}	
	public string GetPadding() {
		return padding;
	}
	public Vector3 GetRollingSpeed() {
		return rollingSpeed;
	}
	public bool IsInvertDisplay() {
		return isPlayDescending;
	}
	public void SetRollingSpeed(Vector3 rollingSpeed) {
		this.rollingSpeed = rollingSpeed;
	}
	
	/// <summary>
	/// The current list is cleared before the null check, so a null argument empties it and returns
	/// false. Entries are copied one by one and empty messages are skipped. The index resets to 0,
	/// or to Count in descending mode.
	/// </summary>
	public bool SetMessageList(List<MessageObject> messageObjectList) {
		this.messageObjectList.Clear();
		if (System.Object.ReferenceEquals(messageObjectList, null)) {
			UnityEngine.Debug.Log("Message List is NULL!");
			return false;
		}
		
		foreach(MessageObject m in messageObjectList) {
			if (!string.Empty.Equals(m.message)) {
				this.messageObjectList.Add(m);
			}
		}
		// Reset Index.
		showMessageIndex = (isPlayDescending) ? this.messageObjectList.Count : 0;
		return true;
	}

	/// <summary>
	/// An empty message is ignored, and the show index is not changed.
	/// </summary>
	public void AddMessge(MessageObject messageObject) {
		if (!messageObject.message.Equals(string.Empty)) {
			messageObjectList.Add(messageObject);
		}
	}
	
	/// <summary>
	/// Accepts indexes 0 through Count - 2; for five entries that is 0 to 3. The show index moves
	/// up when the insert lands before it, keeping it on the same message.
	/// </summary>
	public void InsertMessage(MessageObject messageObject, int index) {
		if (index < messageObjectList.Count - 1 && index >= 0) {
			messageObjectList.Insert(index, messageObject);
			
			if ((index < showMessageIndex) && (showMessageIndex < messageObjectList.Count - 1)) {
				showMessageIndex++;
			}
		}
		else {
			UnityEngine.Debug.Log("[RollingMessage] InsertMessage(): Index out of range!");
		}
	}
	
	public void SetLoopBalance(int loop) {
		this.loop = loop;
	}
	public int GetLoopBalance() {
		return loop;
	}
	/// <summary>
	/// Values of -1 and 0 are returned unchanged.
	/// </summary>
	private int ProcessLoopBalance() {
		if (loop != -1 && loop > 0) {
			loop--;
		}
		
		return loop;
	}
	
	public int GetShowMessageIndex() {
		return showMessageIndex;
	}
	
	/// <summary>
	/// Reads the entry at the show index without moving the index. An expired entry is removed and
	/// null is returned; a future entry stays in the list and null is returned.
	/// </summary>
	public MessageObject GetCurrentMessage() {
		// get current or next message
		MessageObject messageObject = messageObjectList[showMessageIndex];

		int endTime = messageObject.endTime;
		int startTime = messageObject.startTime;
		int currTimeStamp = Common.getTimeStamp();

		if (currTimeStamp < startTime) {
			return null;
		}

		if (currTimeStamp > endTime) {
			messageObjectList.Remove(messageObject);
			return null;
		}

		return messageObject;
	}

	/// <summary>
	/// In descending mode the last message is at index 0; otherwise it is at Count - 1.
	/// </summary>
	public bool IsLastMessage() {
		if (isPlayDescending) {
			if (showMessageIndex == 0) {
				return true;
			}
		}
		else {
			if (showMessageIndex == messageObjectList.Count - 1) {
				return true;
			}
		}

		return false;
	}
	
	/// <summary>
	/// Wraps to the other end after passing an end, and the wrap counts a loop unless isInit is
	/// set. Example: ascending over three messages, index 2 goes to 0 and a loop balance of 3
	/// becomes 2.
	/// </summary>
	private int NextShowMessageIndex(bool isInit = false) {
		
		if (isPlayDescending) {
			if (showMessageIndex > 0) {
				showMessageIndex--;
			}
			else {
				showMessageIndex = messageObjectList.Count - 1;
				if (!isInit) {
					ProcessLoopBalance();
				}
			}
		}
		else {
			if (showMessageIndex < messageObjectList.Count - 1) {
				showMessageIndex++;
			}
			else {
				showMessageIndex = 0;
				if (!isInit) {
					ProcessLoopBalance();
				}
			}
		}
		
		return showMessageIndex;
	}
	
	/// <summary>
	/// Advances the index first, then applies the same time checks as GetCurrentMessage.
	/// </summary>
	public MessageObject GetNextMessage(bool isInit = false) {
		// get current or next message
		MessageObject messageObject = messageObjectList[NextShowMessageIndex(isInit)];

		int endTime = messageObject.endTime;
		int startTime = messageObject.startTime;
		int currTimeStamp = Common.getTimeStamp();
		
		if (currTimeStamp < startTime) {
			return null;
		}
		
		if (currTimeStamp > endTime) {
			messageObjectList.Remove(messageObject);
			return null;
		}
		
		return messageObject;
	}

	public List<MessageObject> GetMessageList() {
		return messageObjectList;
	}
	
	/// <summary>
	/// On error it only logs, and onComplete is not called. On success the bytes are written to
	/// cachePath + fileName + ".txt" and read back line by line. Each non-empty line becomes a
	/// message valid until getTimeStamp() + 300. The request is disposed in both cases.
	/// </summary>
	public IEnumerator DownloadTextContentByWWW(string cachePath = "", string fileName = "", string url = "", Action<List<MessageObject>> onComplete = null) {
		WWW www = new WWW(url);
		yield return www;
		if (www.error != null) {
			UnityEngine.Debug.Log("[RollingMessage] WWW download error!");
		}
		else {
			if (!Directory.Exists(cachePath)) {
				Directory.CreateDirectory(cachePath);
			}
			File.WriteAllBytes(cachePath + fileName + ".txt", www.bytes);
			string[] messages = File.ReadAllLines(cachePath + fileName + ".txt");
			
			List<MessageObject> messageObjectList = new List<MessageObject>();
			for (int i = 0; i < messages.Length; i++) {
				if (!messages[i].Equals(string.Empty)) {
					messageObjectList.Add(new MessageObject(messages[i], Common.getTimeStamp(), Common.getTimeStamp() + 300));
				}
			}
			
			if (onComplete != null) {
				onComplete(messageObjectList);
			}
		}

		www.Dispose();
		www = null;
	}
}
