/*
 * Shows the time until the next heart in a text label, driven by game events. The countdown event
 * writes minutes and seconds, and the energy event clears the label once hearts are full.
 * Listeners are added in Start and removed in OnDestroy.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class EnergyCountDown : MonoBehaviour
{
	private Text text;

	void Start()
	{
		text = GetComponent<Text>();
		GameEvents.EnergyChangeEvent.AddListener(UpdateEnergyCount);
		GameEvents.EnergyCountDownChangeEvent.AddListener(UpdateEnergyCountDown);
		UpdateEnergyCount(WalletManager.Instance.Hearts);
	}


	private void OnDestroy()
	{
		GameEvents.EnergyChangeEvent.RemoveListener(UpdateEnergyCount);
		GameEvents.EnergyCountDownChangeEvent.RemoveListener(UpdateEnergyCountDown);
	}

	private void UpdateEnergyCount(int energy)
	{
		if (WalletManager.Instance.IsHeartsFull())
		{
			text.text = string.Empty;
		}
	}

	private void UpdateEnergyCountDown(int seconds)
	{
		if (seconds > 0)
		{
			// For 125 seconds this gives NEXT IN 02:05; zero or negative seconds clears the label.
			text.text = string.Format("NEXT IN {0:00}:{1:00}", seconds / 60, seconds % 60);
		}
		else
		{
			text.text = string.Empty;
		}
	}
}
