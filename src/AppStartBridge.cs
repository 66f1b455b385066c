/*
 * Reads the launch URL and a refer keyword from the platform activity class at Start, turns the
 * URL's host into a command and its query into a key/value dictionary, and passes them to
 * GiftCodeMonitor before its monitoring starts. URLs and keywords that arrive later go through
 * HandleOpenURL and OnReferKeywordReceived, which overwrite the stored values and notify
 * registered listeners. Off the platform, both lookups return null and monitoring starts at once.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class AppStartBridge : MonoBehaviour
{
	private Action<string, Dictionary<string, string>> interAppAction;
	// Static: every scene has its own bridge, while LevelManager listens for the whole run.
	private static Action<string> keywordUpdateAction;

	/// <summary>
	/// Overwritten in each Awake, so it refers to the latest bridge created.
	/// </summary>
	public static AppStartBridge Instance { get; private set; }

	public string OpenCommand { get; private set; }
	public Dictionary<string, string> OpenParameters { get; private set; }

	public string ReferKeyword { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		string urlString = GetLaunchUrl();
		if (!string.IsNullOrEmpty(urlString)) {
			ParseOpenUrl(urlString);
			GiftCodeMonitor.Instance.HandleOpenCommand(OpenCommand, OpenParameters);
			// The 0.1 s delay, tied to this object, starts monitoring only after the launch
			// command has been handed over.
			Timer.Schedule(0.1f, () =>
			{
				GiftCodeMonitor.Instance.StartMonitoring();
			}, this);
		} else {
			GiftCodeMonitor.Instance.StartMonitoring();
		}
		ReferKeyword = GetReferKeyword ();
	}

	public void AddInterAppListener(Action<string, Dictionary<string, string>> action)
	{
		interAppAction += action;
	}

	public void RemoveInterAppListener(Action<string, Dictionary<string, string>> action)
	{
		interAppAction -= action;
	}

	public void AddKeywordUpdateListener(Action<string> action)
	{
		keywordUpdateAction += action;
	}

	public void RemoveKeywordUpdateListener(Action<string> action)
	{
		keywordUpdateAction -= action;
	}

	/// <summary>
	/// Clears the previous result first. The URL host becomes the command, and a URL with no host
	/// gives false, as does a malformed string.
	/// </summary>
	private bool ParseOpenUrl(string url)
	{
		OpenCommand = null;
		OpenParameters = null;
		if (string.IsNullOrEmpty(url)) {
			return false;
		}
		Uri uri;
		if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) {
			return false;
		}
		string host = uri.Host;
		if (string.IsNullOrEmpty(host)) {
			return false;
		}
		OpenCommand = host;
		OpenParameters = ParseQueryParameters(uri);
		return true;
	}

	string GetLaunchUrl()
	{
		if (PlatformUtils.ActivityClass != null) {
			return PlatformUtils.ActivityClass.CallStatic<string>("getLaunchURLString");
		}
		return null;
	}

	string GetReferKeyword()
	{
		if (PlatformUtils.ActivityClass != null) {
			return PlatformUtils.ActivityClass.CallStatic<string>("getReferKeyword");
		}
		return null;
	}

	/// <summary>
	/// A failed parse still clears the stored command, but listeners hear only about URLs that have
	/// a host.
	/// </summary>
	void HandleOpenURL(string url)
	{
		if (ParseOpenUrl(url) && interAppAction != null) {
			interAppAction(OpenCommand, OpenParameters);
		}
	}

	void OnReferKeywordReceived(string keyword)
	{
		ReferKeyword = keyword;
		if (keywordUpdateAction != null) {
			keywordUpdateAction(keyword);
		}
	}

	public static Dictionary<string, string> ParseQueryParameters(Uri uri)
	{
		if (uri == null || uri.Query.Length == 0) {
			return null;
		}

		// Pairs split on & or ;, then on =, skipping empty pieces. Example: ?a=1&b=x=y&a=3&f gives
		// a → "1,3", b → "x=y", f → an empty string.
		return uri.Query.TrimStart(new char[] { '?' }).Split(new char[] { '&', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(parameter => parameter.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries)).Where(parts => parts.Length > 0).GroupBy(parts => parts[0], parts => (parts.Length > 2 ? string.Join("=", parts, 1, parts.Length - 1) : (parts.Length > 1 ? parts[1] : string.Empty))).ToDictionary(grouping => grouping.Key, grouping => string.Join(",", grouping.ToArray()));
	}
}
