/*
 * Drives the top bar: player name, level, diamond and gold counters, and an experience bar whose
 * label toggles between "current / max" and a percentage. It also slides the bar in and out. Setup
 * stores this instance in a static field, which the static AddExp relies on, so Setup has to run
 * first. Diamond and gold start at -1, so the first value is drawn directly; later changes tween
 * over 0.4 seconds. AddExp tweens experience from its current value toward current plus the gain,
 * capped at max.
 */
using UnityEngine;
using TOS;

public class MenuLayerHeader : iMonoBehaviour
{

    public GameObject tweening_GO;

    public TextContent name_TM;
    public tk2dTextMesh levelTextMesh;
    public tk2dTextMesh diamondTextMesh;
    public tk2dTextMesh goldTextMesh;

    public tk2dTextMesh exp_TM;
    public tk2dTextMesh expPercentage_TM;
    public Button expInfo_Btn;

    public Transform helperContainer_T;

    private int _diamond = -1;
    private int _gold = -1;

    private float _currentExp = -1;
    private float _maxExp = -1;

    private string _title;

    // ProgressBar related
    public ProgressBar exp_ProgressBar;
    public Transform expBarContainer_T;
    public bool expBarSetupDone;

    //positions
    public float startPositionY;
    public float targetPositionY;

    /// <summary>
    /// Set in Setup; AddExp uses it without a null check.
    /// </summary>
    private static MenuLayerHeader _instance;

    public void Setup()
    {
        _instance = this;

        levelTextMesh.text = string.Empty;
        levelTextMesh.Commit();

        diamondTextMesh.text = string.Empty;
        diamondTextMesh.Commit();

        goldTextMesh.text = string.Empty;
        goldTextMesh.Commit();

        exp_TM.renderer.enabled = false;
        expPercentage_TM.renderer.enabled = true;
        // The same handler is also assigned in Start, so either order leaves it in place.
        expInfo_Btn.onTap = () => { expInfoFingerUp(); };
    }

    void Start() {
        expInfo_Btn.onTap = () => { expInfoFingerUp(); };
    }

    void expInfoFingerUp() {
        AudioController.sfx.Play(SfxId.OPTION_ON);

        // Swaps which of the two labels is visible; Setup begins with the percentage shown.
        exp_TM.renderer.enabled = expPercentage_TM.renderer.enabled;
        expPercentage_TM.renderer.enabled = !exp_TM.renderer.enabled;
    }

    public void SetExpBar(float max, float current)
    {
        // The progress bar is built only on the first call.
        if (expBarSetupDone == false)
        {
            expBarSetupDone = true;
            exp_ProgressBar.Setup(expBarContainer_T, new Rect(24, 10, 180, 22), new Vector2(230f, 42f));
        }

        _currentExp = current;
        _maxExp = max;

        exp_TM.text = Common.number((int)current) + " / " + Common.number((int)max);
        exp_TM.Commit();

        // Floored, so 450 of 1000 shows 45%.
        expPercentage_TM.text = Mathf.FloorToInt(current / max * 100) + "%";
        expPercentage_TM.Commit();

        exp_ProgressBar.ChangeTo(current / max * 100, false, .4f);
    }

    public static void AddExp(float exp)
    {
        _instance._AddExp(exp);
    }
    private void _AddExp(float exp)
    {
        // Caps the gain at max: current 900, max 1000 and a gain of 300 tweens only to 1000.
        if (_currentExp + exp > _maxExp)
        {
            exp = _maxExp - _currentExp;
        }

        iTween.ValueTo(tweening_GO, iTween.Hash(
                "from", _currentExp,
                "to", _currentExp + exp,
                "time", 0.4f,
                "onupdate", (System.Action<object>)((newVal) =>
                {
                    OnExpUpdate((float)newVal);
                })
            ));
    }

    private void OnExpUpdate(float exp)
    {
        _currentExp = exp;
        // Only the bar follows the tween; the two experience labels keep the values SetExpBar
        // wrote.
        exp_ProgressBar.ChangeTo((exp / _maxExp) * 100, false, .4f);
    }

    public void SetTitle(string title)
    {
        // Redraws only on a change; the null test lets the first call through even for a null
        // title.
        if (_title == null || _title != title)
        {
            _title = title;
            SetTitle();
        }
    }

    private void SetTitle()
    {
        name_TM.Text = _title;
    }

    public void SetLevel(int level)
    {
        levelTextMesh.text = string.Empty + level;
        levelTextMesh.Commit();
    }

    public void SetDiamond(int diamond)
    {
        if (_diamond < 0)
        {
            OnDiamondUpdate(diamond);
        }
        else if (_diamond != diamond)
        {
            iTween.ValueTo(tweening_GO, iTween.Hash(
                "from", _diamond,
                "to", diamond,
                "time", 0.4f,
                "onupdate", (System.Action<object>)((newVal) =>
                {
                    OnDiamondUpdate((float)newVal);
                })
            ));
        }
    }

    private void OnDiamondUpdate(float diamond)
    {
        _diamond = (int)diamond;
        SetDiamond();
    }

    private void SetDiamond()
    {
        diamondTextMesh.text = _diamond + "";
        diamondTextMesh.Commit();
    }

    public void SetGold(int gold, bool animation = true)
    {
        // Passing animation false, or giving a first value, skips the tween and jumps straight to
        // gold.
        if (_gold < 0 || animation == false)
        {
            OnGoldUpdate(gold);
        }
        else if (_gold != gold)
        {
            iTween.ValueTo(tweening_GO, iTween.Hash(
                "from", _gold,
                "to", gold,
                "time", 0.4f,
                "onupdate", (System.Action<object>)((newVal) =>
                {
                    OnGoldUpdate((float)newVal);
                })
            ));
        }
    }

    /// <summary>
    /// Takes a double; the float from the tween converts implicitly.
    /// </summary>
    private void OnGoldUpdate(double gold)
    {
        _gold = (int)gold;
        SetGold();
    }

    private void SetGold()
    {
        goldTextMesh.text = Common.number(_gold);
        goldTextMesh.Commit();
    }

    /// <summary>
    /// Stopping running tweens and snapping to the shown y makes every exit start from the same
    /// place.
    /// </summary>
    public void OnExit(float delay = 0f) {

        iTween.Stop(this.gameObject);
        transform.localPosition = new Vector3(transform.localPosition.x, targetPositionY, transform.localPosition.z);

        iTween.MoveTo(this.gameObject, iTween.Hash(
            "y", startPositionY,
            "islocal", true,
            "time", 0.2f,
            "easetype", iTween.EaseType.easeInCubic,
            "delay", delay
            ));

    }

    public void ForceOut() {
        iTween.Stop(this.gameObject);
        transform.localPosition = new Vector3(transform.localPosition.x, startPositionY, transform.localPosition.z);
    }

    /// <summary>
    /// Unlike the footer's OnEnter, this one returns nothing.
    /// </summary>
    public void OnEnter(float delay = 0f) {

        iTween.Stop(this.gameObject);
        transform.localPosition = new Vector3(transform.localPosition.x, startPositionY, transform.localPosition.z);

        iTween.MoveTo(this.gameObject, iTween.Hash(
            "y", targetPositionY,
            "islocal", true,
            "time", 0.2f,
            "easetype", iTween.EaseType.easeOutCubic,
            "delay", delay
            ));
    }

    public void ForceIn() {
        iTween.Stop(this.gameObject);
        transform.localPosition = new Vector3(transform.localPosition.x, targetPositionY, transform.localPosition.z);
    }
}
