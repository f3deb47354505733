/*
 * Moves the attached transform horizontally with device tilt: LateUpdate low-pass filters
 * Input.acceleration, turns its x into a clamped fraction and scales the spare width by it, while
 * forceUpdate on enable reseeds the filter.
 */
using UnityEngine;

public class BackgroundShift : MonoBehaviour {
	private float avalibleWidth = 0;
	public float imageLenght;
	private float relativePercent;
	public bool inverse = false;
	
	private float SCENE_WIDTH = 640;
	
	private float ACCELRATECLAMP = 0.2f;
	private float AccelerometerUpdateInterval = 1.0f / 60.0f;
	private float LowPassKernelWidthInSeconds = 1.0f;
	private float LowPassFilterFactor;
	private Vector3 lowPassValue = Vector3.zero;
	void  Start ()
	{
        AccelerometerUpdateInterval = Time.fixedDeltaTime;
        // This is half the size difference, so an 800-wide image in the 640 scene may shift 80
        // each way.
        avalibleWidth = Mathf.Abs(SCENE_WIDTH - imageLenght) / 2.0f;
        // This is the blend weight per call: with fixedDeltaTime 0.02 and a 1-second kernel, each
        // LateUpdate moves 2% toward the raw reading.
        LowPassFilterFactor = AccelerometerUpdateInterval / LowPassKernelWidthInSeconds;
        lowPassValue = Input.acceleration;
	}
	
	void LateUpdate () 
	{
        // A tilt of 0.1 gives -0.5 unless inverse is set, and beyond ±0.2 the clamp saturates.
        relativePercent = (inverse ? 1 : -1) * LowPassFilterAccelerometer().x / ACCELRATECLAMP;
        relativePercent = Mathf.Clamp(relativePercent, -1.0f, 1.0f);
        transform.localPosition = new Vector3(avalibleWidth * relativePercent, transform.localPosition.y, transform.localPosition.z);
	}
	
	public void forceUpdate()
	{
        float tmpX = (inverse ? 1 : -1) * Input.acceleration.x / ACCELRATECLAMP;
        tmpX = Mathf.Clamp(tmpX, -1.0f, 1.0f);
        tmpX = 0.8f;
        transform.localPosition = new Vector3(avalibleWidth * tmpX, transform.localPosition.y, transform.localPosition.z);
        Watchdog.Log(tmpX + " " + avalibleWidth * tmpX);
        // Reseeding here keeps the filter from easing in from a stale value.
        lowPassValue = Input.acceleration;
	}
	
	private Vector3  LowPassFilterAccelerometer ()
	{
		lowPassValue.x = Mathf.Lerp (lowPassValue.x, Input.acceleration.x, LowPassFilterFactor);
		lowPassValue.y = Mathf.Lerp (lowPassValue.y, Input.acceleration.y, LowPassFilterFactor);
		lowPassValue.z = Mathf.Lerp (lowPassValue.z, Input.acceleration.z, LowPassFilterFactor);
		return lowPassValue;
	}
	public void  OnEnable ()
	{
		forceUpdate ();
	}
}
