/*
 * Base for grid cells that slide sideways by 640 local units with iTween and can hold one deferred
 * setup callback. StorePosition must run while the cell is at rest, because OnEnter and OnExit
 * both rebuild their start point from targetPositionX. Each returns the 0.2 second tween length so
 * callers can stagger cells.
 */
using System;
using UnityEngine;

public abstract class GridOption : Button{
	public object data;

	public bool isSetup;

	public float targetPositionX;

	private Action _setupAction;

	public abstract void Setup();

	public abstract void Init(object data);

	public abstract void Show();

	public abstract void Hide();

	public float OnExit (float delay){
		// Stopping first and snapping to the rest spot makes the exit start from the same place
		// even if an earlier tween was still running.
		iTween.Stop(gameObject);
		transform.localPosition = new Vector3(this.targetPositionX,transform.localPosition.y,transform.localPosition.z);
		iTween.MoveTo(gameObject, iTween.Hash(
			"x", targetPositionX - 640f,
			"islocal", true,
			"time", 0.2f,
			"easetype", iTween.EaseType.easeInCubic,
			"delay", delay));
		return 0.2f;
	}
	public float OnEnter (float delay){
		iTween.Stop(gameObject);
		transform.localPosition = new Vector3(this.targetPositionX - 640f,transform.localPosition.y,transform.localPosition.z);
		iTween.MoveTo(gameObject, iTween.Hash(
			"x", targetPositionX,
			"islocal", true,
			"time", 0.2f,
			"easetype", iTween.EaseType.easeOutCubic,
			"delay", delay));
		return 0.2f;
	}
	public void StorePosition(){
		this.targetPositionX = transform.localPosition.x;
	}

	public void SetupAction(Action action){
		this._setupAction = action;
	}

	/// <summary>
	/// The stored action fires at most once. It is cleared after running, so a second RunSetup does
	/// nothing until SetupAction is called again.
	/// </summary>
	public void RunSetup(){
		if(this._setupAction != null){
			this._setupAction();
		}
		SetupAction(null);
	}
} 
