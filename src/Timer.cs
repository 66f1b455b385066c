using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Delayed calls tied to an owner: they run as coroutines of the owner, so they never run once the
/// owner's object is destroyed.
/// </summary>
public static class Timer
{
	/// <summary>
	/// Runs the action after delay seconds of scaled game time.
	/// </summary>
	public static void Schedule(float delay, Action action, MonoBehaviour owner)
	{
		owner.StartCoroutine(RunAfter(delay, action));
	}

	/// <summary>
	/// Runs the action after delay seconds of unscaled time, so it also runs while timeScale is 0.
	/// </summary>
	public static void ScheduleRealtime(float delay, Action action, MonoBehaviour owner)
	{
		owner.StartCoroutine(RunAfterRealtime(delay, action));
	}

	private static IEnumerator RunAfter(float delay, Action action)
	{
		yield return new WaitForSeconds(delay);
		action();
	}

	private static IEnumerator RunAfterRealtime(float delay, Action action)
	{
		float end = Time.realtimeSinceStartup + delay;
		while (Time.realtimeSinceStartup < end)
		{
			yield return null;
		}
		action();
	}
}
