/*
 * Shows stamina in the footer: a current and max text pair centred over a tank sprite, the tank's
 * fill level, a countdown to the next point, and badge counts on four menu buttons, plus slide in
 * and out moves. SetStaminaTimer starts _AutoRechargeTimer once per second, which credits a point
 * for each full recharge span elapsed and redraws the countdown. SetStamina draws the three values
 * directly the first time and tweens them over 0.4 seconds after that. Each tween step stores the
 * value and redraws it through an On...Update and Set... pair, and text width changes trigger
 * repositionStamina.
 */
using UnityEngine;
using TOS;

public class MenuLayerFooter : iMonoBehaviour
{

    public GameObject tweening_GO;
    public GameObject ballTank_GO;
    public GameObject ballTankText_GO;
    public BallTankShaderControl ballTankShaderControl;

    /// <summary>
    /// -1 means never set, which makes SetStamina draw directly instead of tweening.
    /// </summary>
    private int _staMax = -1;
    private int _staCurrent = -1;
    private float _staPercent = -1;

    /// <summary>
    /// Last measured rendered text widths; repositionStamina runs only when one of them changes.
    /// </summary>
    private float _staCurrentSizeX = 0;
    private float _staMaxSizeX = 0;

    public tk2dTextMesh staminaCurrent_TM;
    public tk2dTextMesh staminaMax_TM;
    public tk2dTextMesh staminaRenewTime_TM;
    public tk2dSprite fullStamina_Sprite;
    public Badge team_Badge;
    public Badge inventory_Badge;
    public Badge shop_Badge;
    public Badge social_Badge;
    public Renderer teamHover_R;
    public Renderer inventoryHover_R;
    public Renderer shopHover_R;
    public Renderer socialHover_R;
    public Renderer ballTankHover_R;

    //positions
    public float startPositionY;
    /// <summary>
    /// Resting y while shown; startPositionY is the y the footer moves from in OnEnter and back to
    /// in OnExit.
    /// </summary>
    public float targetPositionY;

    void OnEnable()
    {
        Game.UserInfoUpdated();
    }

    public void ReloadBadge()
    {
        Watchdog.Log("Game.runtimeData.user.newSlot: " + Game.runtimeData.user.newSlot);
        Watchdog.Log("Game.runtimeData.user.newCard: " + Game.runtimeData.user.newCard);
        Watchdog.Log("Game.runtimeData.user.newLuckyDraw: " + Game.runtimeData.user.newLuckyDraw);
        Watchdog.Log("Game.runtimeData.user.newFriendRequest + Game.runtimeData.user.newFriend: " + Game.runtimeData.user.newFriendRequest + Game.runtimeData.user.newFriend);

        team_Badge.SetBadge(Game.runtimeData.user.newSlot);
        inventory_Badge.SetBadge(Game.runtimeData.user.newCard);
        shop_Badge.SetBadge(Game.runtimeData.user.newLuckyDraw);
        // The social badge sums friend requests and new friends.
        social_Badge.SetBadge(Game.runtimeData.user.newFriendRequest+Game.runtimeData.user.newFriend);
        
        // When any mission, reward or shop icon flag is set, -100 replaces that friend count.
        if (Game.runtimeData.user.newMissionIcon || Game.runtimeData.user.newRewardIcon || Game.runtimeData.user.newShopIcon)
            social_Badge.SetBadge(-100);
    }

    public void SetStaminaTimer()
    {
        // Cancelling first keeps repeated calls from stacking several repeating timers.
        CancelInvoke("_AutoRechargeTimer");
        InvokeRepeating("_AutoRechargeTimer", 0, 1f);
    }

    private void _AutoRechargeTimer()
    {
        if (Game.runtimeData == null || Game.runtimeData.user == null)
        {
            return;
        }

        var lastRecharge = Game.runtimeData.user.lastStaminaRecharge;

        int timeLeft = (int)(Common.UtcNow - lastRecharge).TotalSeconds;
        int currentSta = 0;

        if (Game.runtimeData.user.currentStamina < Game.runtimeData.user.maxStamina){

            // Each whole span elapsed adds one point and moves lastStaminaRecharge forward one
            // span, so the stored time keeps the leftover. With a span of 300 and 700 seconds
            // elapsed: two points, 100 left, and the countdown shows 200 seconds as 03:20. The
            // test is strict, so exactly 300 seconds credits nothing until a later tick.
            while (timeLeft > Game.runtimeData.staminaRechargeSpan)
            {
                currentSta++;

                timeLeft -= Game.runtimeData.staminaRechargeSpan;

                Game.runtimeData.user.lastStaminaRecharge = Game.runtimeData.user.lastStaminaRecharge.AddSeconds(Game.runtimeData.staminaRechargeSpan);
            }

            int second = (int)((Game.runtimeData.staminaRechargeSpan - timeLeft) % 60);
            int minute = (int)((Game.runtimeData.staminaRechargeSpan - timeLeft) / 60);

            staminaRenewTime_TM.text = string.Format("{0:00}", minute) + ":" + string.Format("{0:00}", second);
            staminaRenewTime_TM.Commit();

            if (currentSta > 0)
            {
                Game.runtimeData.user.currentStamina += currentSta;
                // Redrawing through SetStamina tweens from the currently displayed values.
                SetStamina(Game.runtimeData.user.maxStamina, Game.runtimeData.user.currentStamina);
            }

            // Switches from the full sprite to the countdown only when the countdown is hidden.
            if(staminaRenewTime_TM.renderer.enabled == false){
                staminaRenewTime_TM.renderer.enabled = true;
                fullStamina_Sprite.renderer.enabled = false;
            }
        
        } else {
            if(staminaRenewTime_TM.renderer.enabled == true) {
                staminaRenewTime_TM.renderer.enabled = false;
            }

            // The full sprite appears only once the displayed max and current match, after any
            // running tween has reached them.
            if(_staMax == _staCurrent){
                fullStamina_Sprite.renderer.enabled = true;
            }
        }
    }

    public void SetStamina(int staMax, int staCurrent)
    {
        // Fill fraction for the tank, for example 30 of 60 gives 0.5.
        var staPercent = (float)staCurrent / (float)staMax;

        if (_staMax < 0)
        {
            OnStaminaMaxUpdate(staMax);
        }
        else if (_staMax != staMax)
        {
            // iTween hands the value over as object, so it is cast back to float for the update
            // handler.
            iTween.ValueTo(tweening_GO, iTween.Hash(
                "from", _staMax,
                "to", staMax,
                "time", 0.4f,
                 "onupdate", (System.Action<object>)((newVal) =>
                 {
                     OnStaminaMaxUpdate((float)newVal);
                 })
            ));
        }

        if (_staCurrent < 0)
        {
           OnStaminaCurrentUpdate(staCurrent);
        }
        else if (_staCurrent != staCurrent)
        {
            iTween.ValueTo(tweening_GO, iTween.Hash(
                "from",_staCurrent,
                "to", staCurrent,
                "time", 0.4f,
                 "onupdate", (System.Action<object>)((newVal) =>
                 {
                     OnStaminaCurrentUpdate((float)newVal);
                 })
            ));
        }

        if (_staPercent < 0)
        {
           OnStaminaPercentUpdate(staPercent);
        }
        else if (_staPercent != staPercent)
        {
            iTween.ValueTo(tweening_GO, iTween.Hash(
                "from", _staPercent,
                "to", staPercent,
                "time", 0.4f,
                 "onupdate", (System.Action<object>)((newVal) =>
                 {
                     OnStaminaPercentUpdate((float)newVal);
                 })
            ));
        }
    }

    private void SetStaminaCurrent()
    {
        staminaCurrent_TM.text = _staCurrent + "";
        staminaCurrent_TM.Commit();

        // Values of 100 or more get the smaller 0.42 scale so three digits fit.
        if(_staCurrent >= 100){
            staminaCurrent_TM.transform.localScale = new Vector3(0.42f,0.42f,1);
        }

        // Width is read after Commit so that it matches the new text.
        if(_staCurrentSizeX != staminaCurrent_TM.renderer.bounds.size.x){
            _staCurrentSizeX = staminaCurrent_TM.renderer.bounds.size.x;
            repositionStamina();
        }
    }

    private void SetStaminaMax()
    {
        staminaMax_TM.text = "/" + _staMax;
        staminaMax_TM.Commit();

        if(_staMax >= 100){
            staminaMax_TM.transform.localScale = new Vector3(0.42f,0.42f,1);
        }

        if(_staMaxSizeX != staminaMax_TM.renderer.bounds.size.x){
            _staMaxSizeX = staminaMax_TM.renderer.bounds.size.x;
            repositionStamina();
        }
    }

    private void SetStaminaPercent()
    {
        ballTankShaderControl.AjustFilledPercent(_staPercent);
    }

    void repositionStamina(){
        // Centres the pair on the tank: a tank 120 wide with texts 30 and 40 wide gives startP 25,
        // current at 25 and max at 55.
        float totalSize = _staCurrentSizeX + _staMaxSizeX;
        
        float startP = (ballTank_GO.renderer.bounds.size.x - totalSize) / 2.0f;
        
        Vector3 maxP = staminaMax_TM.transform.localPosition;
        Vector3 currentP = staminaCurrent_TM.transform.localPosition;

        staminaCurrent_TM.transform.localPosition = new Vector3(startP, currentP.y, currentP.z);
        staminaMax_TM.transform.localPosition = new Vector3(startP + _staCurrentSizeX, maxP.y, maxP.z);
    }

    private void OnStaminaCurrentUpdate(float staCurrent)
    {
        // The tween yields fractions, and the int cast truncates them so the text shows whole
        // numbers.
        _staCurrent = (int)staCurrent;
        SetStaminaCurrent();
    }

    private void OnStaminaMaxUpdate(float staMax)
    {
        _staMax = (int)staMax;
        SetStaminaMax();
    }

    private void OnStaminaPercentUpdate(float staPercent)
    {
        _staPercent = staPercent;
        SetStaminaPercent();
    }

    public void OnExit(float delay = 0f) {
        // Stopping running tweens and snapping to the shown y makes every exit start from the same
        // place.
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
    /// Returns 0.2, the move's duration without the delay.
    /// </summary>
    public float OnEnter(float delay = 0f) {
        iTween.Stop(this.gameObject);
        transform.localPosition = new Vector3(transform.localPosition.x, startPositionY, transform.localPosition.z);
        
        iTween.MoveTo(this.gameObject, iTween.Hash(
            "y", targetPositionY,
            "islocal", true,
            "time", 0.2f,
            "easetype", iTween.EaseType.easeOutCubic,
            "delay", delay
            ));

        return 0.2f;
    }

    /// <summary>
    /// ForceIn and ForceOut jump to their end positions without animation.
    /// </summary>
    public void ForceIn() {
        iTween.Stop(this.gameObject);
        transform.localPosition = new Vector3(transform.localPosition.x, targetPositionY, transform.localPosition.z);
    }
}
