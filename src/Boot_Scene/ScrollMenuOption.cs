/*
 * Base for tappable menu rows. Init stores the row's data and, the first time, builds a panel
 * under the texture object; it then calls the subclass's _Init to fill the row. Rows slide along
 * local x between startPositionX and targetPositionX with iTween, either animated or snapped. An
 * optional setup action can be stored and run once later.
 */
using System;
using UnityEngine;

public abstract class ScrollMenuOption : Button {
    public object data;

    public float startPositionX;
    public float targetPositionX;

    public GameObject myTextureGameObject;

    protected ScrollMenuOptionPanel _panel;

    public void Init(object data) {
        this.data = data;
        // The panel is built only once per row and only when a texture object is assigned.
        // Subclass _Init code that uses _panel therefore needs myTextureGameObject set.
        if (myTextureGameObject != null && _panel == null) {
            _panel = (UnityEngine.Object.Instantiate(Core.globalPrefab.ScrollMenuOptionPanel) as GameObject).GetComponent<ScrollMenuOptionPanel>();
            _panel.transform.parent = myTextureGameObject.transform;
            _panel.transform.localScale = Vector3.one;
            _panel.transform.localPosition = new Vector3(-305f, 58f, 0f);
        }

        _Init();
    }
    
    protected abstract void _Init();

    public virtual void Clicked() {}

    /*================================Tween Function======================*/

    public float OnExit(float delay, float time = 0.2f) {
        // Snapping to targetPositionX before tweening means the exit slide always starts from the
        // in-position, whatever the row was doing before. The returned value is the fixed 0.2, not
        // the time or delay passed in.
        iTween.Stop(gameObject);
        transform.localPosition = Utility.ChangeVec3X(transform.localPosition, targetPositionX);
        iTween.MoveTo(gameObject, iTween.Hash("x", startPositionX, "islocal", true, "time", time, "easetype", iTween.EaseType.easeInCubic, "delay", delay));
        return 0.2f;
    }

    public void ForceOut() {
        iTween.Stop(gameObject);
        transform.localPosition = Utility.ChangeVec3X(transform.localPosition, startPositionX);
    }

    public float OnEnter(float delay, float time = 0.2f) {
        iTween.Stop(gameObject);
        // Like OnExit, this snaps to the opposite end first, so the entry slide always starts from
        // startPositionX.
        transform.localPosition = Utility.ChangeVec3X(transform.localPosition, startPositionX);
        iTween.MoveTo(gameObject, iTween.Hash("x", targetPositionX, "islocal", true, "time", time, "easetype", iTween.EaseType.easeOutCubic, "delay", delay));
        return 0.2f;
    }

    public void ForceIn() {
        iTween.Stop(gameObject);
        transform.localPosition = Utility.ChangeVec3X(transform.localPosition, targetPositionX);
    }

    private Action _setupAction;
    public void SetupAction(Action action) {
        _setupAction = action;
    }

    /// <summary>
    /// The stored action runs at most once, because it is cleared right after it is called.
    /// </summary>
    public void RunSetup() {
        if (_setupAction != null) {
            _setupAction();
        }
        SetupAction(null);
    }
}
