using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hears the commands that launch links carry: the link that started the app, then, once
/// monitoring, every later one. The command gift with a code and coins
/// (app://gift?code=SPRING&amp;coins=100) opens the coin reward, whose OK credits the coins; each
/// code is redeemed once, remembered in PlayerPrefs.
/// </summary>
public class GiftCodeMonitor : MonoBehaviour
{
	public static GiftCodeMonitor Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	public void HandleOpenCommand(string command, Dictionary<string, string> parameters)
	{
		Debug.Log("GiftCodeMonitor: " + command + (parameters != null ? " " + string.Join(", ", parameters) : string.Empty));
		string code;
		string coinsText;
		int coins;
		if (command != "gift" || parameters == null || !parameters.TryGetValue("code", out code) || string.IsNullOrEmpty(code)
			|| !parameters.TryGetValue("coins", out coinsText) || !int.TryParse(coinsText, out coins) || CPlayerPrefs.GetBool("gift_code_" + code))
		{
			return;
		}
		CPlayerPrefs.SetBool("gift_code_" + code, true);
		CPlayerPrefs.Save();
		DialogUtil.ShowDialogWithContext("GiftRemindDialog", new GiftRemindDialogContext(RewardType.Coin, coins));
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
