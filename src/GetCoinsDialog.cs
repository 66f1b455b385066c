/*
 * Offers a hint ad while game time is frozen: Show sets timeScale to 0, and Close puts it back to
 * 1 and resumes the game. The checkbox starts checked, and while checked, watching the ad sets the
 * don't-show-again flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetCoinsDialog : Dialog {
	public GameObject checkedObject;

	private bool isChecked = true;

	public override void Show() {
		base.Show();
		Time.timeScale = 0f;
	}

	public void OnWatchClicked() {
		AppRewardAd.Hint.ShowAd();
		Close();

		if (isChecked) {
			UserStrategy.SetGetCoinsDontShowAgain();
		}
	}
	public void OnCheckClicked() {
		isChecked = !isChecked;
		checkedObject.SetActive(isChecked);
	}

	public override void Close() {
		Time.timeScale = 1f;
		base.Close(() => {
			GameEvents.GameResumeEvent.Invoke();
		});
	}
}
