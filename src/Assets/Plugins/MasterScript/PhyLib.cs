using UnityEngine;

//this is actually an arch calculator lib, not a pure vector lib. Should move to arch calculator later

public class PhyLib : MonoBehaviour
{
	public PhyLib(){}
	
	/// <summary>
	/// Get the specific flying time after object flying a distance.
	/// For this class is lack of the specification like accelaration, position or so on, the target position
	/// should be calculated by initSpeed, displacement & gravity. 
	/// 
	/// Beware that this calculation is right only when the gravity is downwards
	/// and you will need the function when you hope a object reach a position with a pre-speed, should use:
	/// int finalSpeed = PhyLib.GetSpeedToReachAimHeight(distance, gravity)
	/// finalSpeed = -finalSpeed;
	/// float time = PhyLib.GetFlyingTime(0, gravity, initSpeed, false)
	/// 
	/// if object didn't move, use 0, down is nagitive value, up is positive value, 
	/// if you want to go downwards, use the smaller return. 
	/// 
	/// </summary>
	/// <returns>The flying time.</returns>
	/// <param name="distance">Distance. where is the obj(0), where you wish it to be </param>
	/// <param name="gravity">Gravity. -9.8</param>
	/// <param name="initSpeed">Init speed. current speed, nagetive moves down</param>
	/// <param name="isFirst">If set to <c>true</c> is first.</param>
	public static float GetFlyingTime(float distance, float gravity, float initSpeed, bool isFirst){
		
		float t1,t2;
		// This is the discriminant of g t^2 + 2v t - 2d = 0, which is distance = v t + g t^2 / 2
		// doubled.
		float d = ((2*initSpeed * (2 * initSpeed)) - (4 * gravity * (-2 * distance)));
		if (d < 0) 
		{
			// -1 means the target height is never reached.
			return -1f;
		}
		t1 = ((-2 * initSpeed) - Mathf.Sqrt(d)) / (2 * gravity);
		t2 = ((-2 * initSpeed) + Mathf.Sqrt(d)) / (2 * gravity);
		
		// With negative gravity, t2 is the earlier root. For example, v 10, g -10, d 0 gives t2 =
		// 0 (launch) and t1 = 2 (landing).
		if(isFirst)
			return t2;
		else
			return t1;
	}
	
	/// <summary>
	/// used for calculation the time from a given speed to 0, or from 0 to a given speed.
	/// Computing the specified speed, when p passed the apex, it will go down with a reversed speed
	/// 
	/// calculate the time it reach the heightest, use initSpeed 
	/// to lowest, finalSpeed
	/// 
	/// nagetive upwards, positive downwards
	/// </summary>
	/// <returns>The speed fly time to reach Pre speed.</returns>
	/// <param name="initSpeed">Init speed. Try gravity</param>
	/// <param name="gravity">Gravity.</param>
	public static float GetVelFlyTimeToHeightest(float initSpeed, float gravity){
		// Time to the apex. For example, v 10, g -10 gives 1 s.
		return -initSpeed/gravity;
	}
	
	/// <summary>
	/// To the highest position.
	/// </summary>
	/// <returns>The vel fly time to explore.</returns>
	/// <param name="finalSpeed">highest speed . also known as initial speed.</param>
	/// <param name="gravity">Gravity. a negative number, -9.8</param>
	public static float GetVelFlyTimeToLowest(float finalSpeed, float gravity){
		return finalSpeed/gravity;
	}
	
	/// <summary>
	/// Gets the speed to reach waited time. Use how long you wish to make a given distance as d.
	/// finalSpeed is the speed that you need the object fly curve.
	/// GetFlyingTime(0, g, finalSpeed, false), g should be negative
	/// </summary>
	/// <param name="distance">Distance. Will you need a flyingTime for that distance</param>
	/// <param name="time">Time.</param>
	/// <returns> the speed for you to reach</returns>
	public static float GetSpeedToReachOnTime(float distance, float time){
		// This is the average speed. A time of 0 gives infinity, or NaN when distance is also 0.
		return distance/time;
	}

	
	public static float GetSpeedToReachAimHeight(float gravity, float distance){
		// This is the launch speed needed to rise the given height. For example, g -9.8 and d 5
		// gives about 9.9. The sign is dropped, so the caller applies the direction.
		return Mathf.Sqrt(Mathf.Abs(2*gravity*(distance)) );//if the height down, the input should be negative
	}
	
}
