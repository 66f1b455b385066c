using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named countdowns in whole seconds of server time (Utils.TimeUtil.GetCurrentServerUnixTimeStamp),
/// the clock their callers measure with, so they keep running while the game is paused. It lives on
/// its own object, kept across scene loads, made on first use.
/// </summary>
public class CountDownCenter : MonoBehaviour
{
	private class CountDown
	{
		public int endTime;
		public int secondsLeft;
		public Action<int> onTick;
	}

	private static CountDownCenter defaultCenter;

	private readonly Dictionary<string, CountDown> countDowns = new Dictionary<string, CountDown>();

	public static CountDownCenter DefaultCenter
	{
		get
		{
			if (defaultCenter == null)
			{
				GameObject centerObject = new GameObject("CountDownCenter");
				DontDestroyOnLoad(centerObject);
				defaultCenter = centerObject.AddComponent<CountDownCenter>();
			}
			return defaultCenter;
		}
	}

	/// <summary>
	/// Calls onTick with the seconds left at once, then each time they change until it has called it
	/// with 0.
	/// Starting a key that is already counting replaces that countdown.
	/// </summary>
	public void StartCountDown(int seconds, string key, Action<int> onTick)
	{
		CountDown countDown = new CountDown();
		countDown.secondsLeft = Math.Max(seconds, 0);
		countDown.endTime = Utils.TimeUtil.GetCurrentServerUnixTimeStamp() + countDown.secondsLeft;
		countDown.onTick = onTick;
		countDowns[key] = countDown;
		Tick(key, countDown);
	}

	public void StopCountDown(string key)
	{
		countDowns.Remove(key);
	}

	void Update()
	{
		// A tick may start or stop countdowns, so the loop runs over a copy and skips any that
		// were replaced or stopped meanwhile.
		int now = Utils.TimeUtil.GetCurrentServerUnixTimeStamp();
		foreach (KeyValuePair<string, CountDown> pair in new List<KeyValuePair<string, CountDown>>(countDowns))
		{
			CountDown countDown = pair.Value;
			int secondsLeft = Math.Max(countDown.endTime - now, 0);
			if (secondsLeft != countDown.secondsLeft && IsRunning(pair.Key, countDown))
			{
				countDown.secondsLeft = secondsLeft;
				Tick(pair.Key, countDown);
			}
		}
	}

	/// <summary>
	/// The countdown ends before its last call, so that call may start a new one under the same
	/// key.
	/// </summary>
	private void Tick(string key, CountDown countDown)
	{
		if (countDown.secondsLeft <= 0)
		{
			countDowns.Remove(key);
		}
		countDown.onTick(countDown.secondsLeft);
	}

	private bool IsRunning(string key, CountDown countDown)
	{
		CountDown current;
		return countDowns.TryGetValue(key, out current) && current == countDown;
	}
}
