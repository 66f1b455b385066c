using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hears the commands that launch links carry: the link that started the app, then, once
/// monitoring, every later one. It records them and grants nothing.
/// </summary>
public class GiftCodeMonitor : MonoBehaviour
{
	public static GiftCodeMonitor Instance { get; private set; }

	private string command;
	private Dictionary<string, string> parameters;

	void Awake()
	{
		Instance = this;
	}

	public void HandleOpenCommand(string command, Dictionary<string, string> parameters)
	{
		this.command = command;
		this.parameters = parameters;
		Debug.Log("GiftCodeMonitor: " + this.command + (this.parameters != null ? " " + string.Join(", ", this.parameters) : string.Empty));
	}

	public void StartMonitoring()
	{
		AppStartBridge.Instance.AddInterAppListener(HandleOpenCommand);
	}

	void OnDestroy()
	{
		AppStartBridge.Instance.RemoveInterAppListener(HandleOpenCommand);
	}
}
