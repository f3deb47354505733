using UnityEngine;

// The move timer shown over the finger: start(time) shows the bar at full length and shrinks it as the time runs out;
// then it stops and calls the end function. enabled is true while it runs.
public class TimeBar : MonoBehaviour
{
	VoidDelegateT _endFunction;
	bool _hideWhenStopped;
	float _totalTime;
	float _timeLeft;
	Vector3 _fullScale;

	public TimeBar init(VoidDelegateT endFunction, bool hideWhenStopped)
	{
		_endFunction = endFunction;
		_hideWhenStopped = hideWhenStopped;
		_fullScale = transform.localScale;
		// Leaves the bar stopped, and hidden if asked, until start is called.
		end();
		return this;
	}

	public void start(float time)
	{
		_totalTime = _timeLeft = time;
		transform.localScale = _fullScale;
		Show(true);
		enabled = true;
	}

	public void end()
	{
		enabled = false;
		if (_hideWhenStopped)
		{
			Show(false);
		}
	}

	void Show(bool show)
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
		{
			r.enabled = show;
		}
	}

	void Update()
	{
		_timeLeft -= Time.deltaTime;
		// The width shrinks in step with the time left; with 3 s total and 1.5 s left it is half
		// width.
		transform.localScale = new Vector3(_fullScale.x * Mathf.Max(_timeLeft, 0) / _totalTime, _fullScale.y, _fullScale.z);
		if (_timeLeft <= 0)
		{
			// end runs before the callback, so the callback can call start again.
			end();
			if (_endFunction != null)
			{
				_endFunction(transform);
			}
		}
	}
}
