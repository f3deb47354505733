/*
 * Calls back after a delay in scaled or real time, using a coroutine on CoroutineControl.instance;
 * runId acts as a generation number, so Stop or a later Run ends any earlier wait at its next
 * check.
 */
using System;
using System.Collections;
using UnityEngine;

public class Timer
{
	float delay;
	bool realtime;
	int runId;
	Action<bool> callback;

	public static Timer Create(float milliseconds, Action callback, bool realtime = false)
	{
		return Create(milliseconds, (timeout) => callback(), realtime);
	}

	public static Timer Create(float milliseconds, Action<bool> callback, bool realtime = false)
	{
		Timer timer = new Timer();
		// The delay is converted to seconds, so 1500 becomes 1.5.
		timer.delay = milliseconds / 1000f;
		timer.callback = callback;
		timer.realtime = realtime;
		return timer;
	}

	// Calls back (with timeout = true) once the delay has passed, and again each delay if repeat.
	public void Run(bool repeat = false)
	{
		CoroutineControl.instance.StartCoroutine(Wait(++runId, repeat));
	}

	public void Stop()
	{
		runId++;
	}

	float Now()
	{
		return realtime ? Time.realtimeSinceStartup : Time.time;
	}

	IEnumerator Wait(int id, bool repeat)
	{
		do
		{
			float end = Now() + delay;
			while (Now() < end)
			{
				yield return null;
				// Cancellation is only seen here, once per frame after a yield.
				if (id != runId) yield break;
			}
			callback(true);
		}
		while (repeat && id == runId);
	}
}
