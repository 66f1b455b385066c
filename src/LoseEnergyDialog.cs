/*
 * Shows the heart count after a lost life and, unless hearts are infinite, takes one heart 0.5 s
 * after Show and then starts the heart animation. Energy changes come through EnergyChangeEvent,
 * added in Show and removed in OnDestroy, and animate the old and new counts. Retry restarts the
 * current level after an interstitial ad, or opens the energy dialog when no hearts are left; both
 * close and back go home.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LoseEnergyDialog : Dialog<LoseEnergyDialogContext> {
	public Image energyImg;
	public Text energyCount;
	public Text energyCountAnim;
	public GameObject infiniteImg;

	public override void Show() {
		base.Show();

		energyCount.text = string.Format("{0}", WalletManager.Instance.Hearts);
		infiniteImg.gameObject.SetActive(WalletManager.Instance.IsHeartsInfinite());
		Animator energyAnim = energyImg.GetComponent<Animator>();
		// A heart is only taken when the image has an Animator; without one the count stays
		// unchanged.
		if (energyAnim) {
			if (WalletManager.Instance.IsHeartsInfinite()) {
				energyAnim.enabled = false;
			}
			else {
				Timer.Schedule(0.5f, () => {
					WalletManager.Instance.ConsumeHeart();
					// With one heart or none left, a relive ad load is requested 60 s later if no
					// relive ad is loaded by then.
					if (WalletManager.Instance.Hearts <= 1) {
						Timer.Schedule(60f, () => {
							if (!AppRewardAd.Relive.IsLoaded()) {
								AppRewardAd.Relive.LoadAd();
							}
						}, this);
					}
					energyAnim.enabled = true;
				}, this);
			}
		}
		if (WalletManager.Instance.IsHeartsInfinite()) {
			infiniteImg.gameObject.SetActive(true);
		}
		GameEvents.EnergyChangeEvent.AddListener(OnEnergyChange);
	}

	private void OnDestroy() {
		GameEvents.EnergyChangeEvent.RemoveListener(OnEnergyChange);
	}

	public void OnEnergyChange(int energy) {
		Timer.Schedule(0.6f, () => {
			energyCountAnim.text = energyCount.text;
			energyCountAnim.gameObject.SetActive(true);
			energyCount.text = string.Format("{0}", energy);
			UnityUtil.SetAlpha(energyCount, 0f);
			// Same count animation as the failure dialog, but SetUpdate(true) runs the sequence on
			// unscaled time, so it plays even when timeScale is 0.
			DOTween.Sequence()
				.Append(energyCountAnim.GetComponent<RectTransform>().DOAnchorPosY(-160f, 1f).SetEase(Ease.OutCirc))
				.Join(energyCountAnim.DOFade(0f, 1f).SetEase(Ease.OutCirc))
				.Insert(0.3f, energyCount.DOFade(1f, 0.6f)).SetUpdate(true);
		}, this);

		if (WalletManager.Instance.IsHeartsInfinite()) {
			infiniteImg.gameObject.SetActive(true);
		}
	}

	public void OnRetryClick() {
		SoundManager.ClickSound();

		if (WalletManager.Instance.Hearts <= 0 && !WalletManager.Instance.IsHeartsInfinite()) {
			DialogUtil.ShowDialog("EnergyDialog");
		}
		else {
			// EndLoading does nothing when no loading panel is open.
			AdHelper.ShowInterstialAd(() => {
				LoadingDialog.EndLoading();
				SceneNavigator.GotoLevel(LevelManager.Instance.CurrentChapter, LevelManager.Instance.CurrentLevel);
			}, this, "Retry_interstitial_ad_show");

			FirebaseAnalyticsUtil.recordUserBehavior("Timeisup_retry");
		}
	}

	public void OnCloseClicked() {
		FirebaseAnalyticsUtil.recordUserBehavior("Lose_live_close");
		GoHome();
		Close();
	}

	protected override bool HandleBackEvent() {
		GoHome();
		return true;
	}

	private void GoHome() {
		SceneNavigator.GoHome();
	}
}
