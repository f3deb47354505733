/*
 * A view with no animated transition: OnEnter and OnExit report zero duration, and the other hooks
 * just defer to View.
 */
using UnityEngine;

public class General_DownloadContent_View : View {
	
	public override bool ShouldEnterScene () {
	    return base.ShouldEnterScene();
	}
	
	public override void OnEnterDidFinish() {
	}

	public override float OnEnter(){
		return 0f;
	}
	
	public override float OnExit() {
		return 0f;
	}
	
	public override void OnExitDidFinish() {
		base.OnExitDidFinish();
	}
}
