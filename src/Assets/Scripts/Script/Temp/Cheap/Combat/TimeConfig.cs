using UnityEngine;

/// <summary>
/// Shared timing and layout constants. Values compared against summed Time.deltaTime are in
/// seconds.
/// </summary>
public static class TimeConfig {

	public const float PLAYERATTACK_FLYINGTIME = 0.3f;

	public const float ENEMYATTACK_FLYINGTIME = 0.3f;


	#region separation

	public const float BEFOREDIETIME = 1f;

	public const float SPERATE_EATGEM = 0.33f;

	public const float SPERATE_ENEMYATTACK = 0.2f;  //separation from HPeffecttext
	public const float SPERATE_PLAYERATTACK = 0.2f; // separation from damageeffecttext
	public const float SPERATE_SHAKE = 0.03f; // shaking between different values
	public const float SPERATE_COMBO = 0.4f;
	
	public const float SPERATE_ENEMYDISAPPEAR = 0.3f;

	#endregion


	#region long

	public const float LONG_ENEMYFLASHBEFOREATTACK = 0.05f;
	public const float LONG_PLAYERMONSTERATTACKFLASH = 0.15f;
	/// <summary>
	/// How long it will take to finish the indication of damage.
	/// </summary>
	public const float LONG_JUMPNDICATE = 0.46f;

	public const float LONG_ENDHPEFFECT = 0.2f;
	public const float LONG_SKILLEFFECT = 0.5f;
	public const float LONG_GETMONEYTIME = 0.5f;
	public const float LONG_GETITEMTIME = 0.75f;
	public const float LONG_ITEMANIMATION = 3;
 
	/// <summary>
	/// Seconds the damage number rises before its fade-out starts.
	/// </summary>
	public const float LOND_DISPLAYDAMAGERISINGTIME = 0.5f;
	/// <summary>
	/// Duration passed to AnimateOnce_Alpha for fading HP-change numbers in and out.
	/// </summary>
	public const float LOND_HPCHNAGEPAHSEINOUT = 0.3f;
	/// <summary>
	/// Used both as the count-up time in GainAmount and as the pop time in UpdateScaling. This
	/// keeps the two finishing together, and changing it changes both.
	/// </summary>
	public const float LOND_HPCHNAGESCALING = 0.46f;
	#endregion

	#region wait
	public const float WAIT_STARTENEMYATTACK = 0.1f;
	public const float WAIT_ENDENEMYATTACK = 0.2f;
	public const float WAIT_STARTPLAYERATTACK = 0.05f;
	public const float WAIT_ENDPLAYERATTACK = 0.2f;
	#endregion
	
	public const float LONG_ENEMYAPPEAR = 1.0f;

	public const float FACTOR_ENEMYROUNDFLASH = 0.4f;


	public const float LAB_CAMERA_LOOKDOWN_ANGLE = 10f;
	public const float LAB_CAMERA_STARTX = -10f;
	public const float LAB_CAMERA_STARTY = 10f;
	public const float LAB_CAMERA_STARTZ = 3.2845f; 
	public const float LAB_CAMERAHEIGHT = 2f;
	public const float FLOOR_STARTY = 8f;
	public const float TUNNEL_HEIGHT = 4.993573f;
	public const float TUNNEL_WIDTH = 11.641446f;
	public const float TUNNEL_DEPTH = 11.641446f;
	public const float ROAD_DEPTH = 100f;
	public const float TOWER_XDIFFERENCE = 6.9259257f;
	public const float TOWER_DISAPPEARZ = 11.67291f;

	public const float PUZZLE_INACTIVEMASK_TODARKTIME = 0.3f;
	public const float PUZZLE_INACTIVEMASK_TOLIGHTTIME = 0.3f;
	public const float PUZZLE_INACTIVEMASK_TRANSPARENCY = 0.3f;

	/// <summary>
	/// How fast the fake gem rotates.
	/// </summary>
	public const float FAKE_PUZZLE_GEM_ROTATION_SPEED = 720 * 3;
	/// <summary>
	/// The number of fake gem used.
	/// </summary>
	public const int numOfFakePuzzleGem = 7;
	/// <summary>
	/// Fake gem's moving down acceleration.
	/// </summary>
	public const float PUZZLE_GEM_MOVE_DOWN_ACCELERATION = 5.0f;

	public const float COMBOTEXT_TWINKLE_RATE = 0.02f;


	/// <summary>
	/// the counting time period between the battle start time and the countdown start time
	/// </summary>
	public const float TIMEBAR_BEFORESTARTTIME = 1f;
	/// <summary>
	/// The time for count down in a round of combat.
	/// </summary>
	public const float TIMEBAR_COUNTDOWNTIME = 5;


	/// <summary>
	/// Big skill: the time interval of each pack
	/// </summary>
	public const float LARGESKILL_PARTICLE_INTERVAL = 0.15f;
	/// <summary>
	/// Big skill: the distance for particles along the z-axis.
	/// </summary>
	public const float LARGESKILL_Z_DISPERSE_DISTANCE = 2f;
	/// <summary>
	/// Declared static readonly rather than const, so it cannot be used where a compile-time
	/// constant is required, such as case labels or attribute arguments.
	/// </summary>
	public static readonly float LARGESKILL_Y_OFFSET = -0.25f;

	/// <summary>
	/// The distance of the enemy object from the camera.
	/// </summary>
	public const float ENEMY_DISTANCE_FROM_CAMERA = 5;

	public const float DAMAGETEXT_TRAVELTIME = 0.55f;
	public const float DAMAGETEXT_STOPTIME = 0.5f;
	public const float DAMAGETEXT_PHASEOUTTIME = 0.3f;
	public const float DAMAGETEXT_XDISPLACEMENT = 0.4f;
	public const float DAMAGETEXT_YDISPLACEMENT = 3.5f;
	public const int NUM_ALLOWED_TARGET = 1;
}
