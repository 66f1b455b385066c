/*
 * Shows the time-up failure screen. Show fills in the heart count and enables the extra-time video
 * button only when its ad is loaded. It runs the fade and slide tweens, then takes one heart and
 * logs failure analytics. Listeners added in Show and removed in OnDestroy link the dialog to
 * heart changes and to the extra-time video's loaded, rewarded and closed events. A reward only
 * sets isRewarded; the closed event that follows it closes the dialog, adds a heart and raises the
 * add-time event.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FailureDialog : Dialog {
	public Image btn1;
	public GameObject failurePanel;
	public Image failureFoot;
	public Image failureFootLight;
	public Image failureLight;
	public Image energyImg;
	public Text energyCount;
	public Text energyCountAnim;
	public RectTransform title;
	public GameObject infiniteImg;

	[Header("Add More Time")]
	public GameObject addTime;
	public Button addTimeButton;
	public Image addTimeVideo;
	public Image addTimeLoading;
	/// <summary>
	/// Set by the rewarded event and cleared by the next closed event; while it is true, a loaded
	/// event leaves the button alone.
	/// </summary>
	private bool isRewarded = false;
	/// <summary>
	/// Set on the first click and never cleared here, so from then on a loaded event no longer
	/// enables the button.
	/// </summary>
	private bool isClickVideoBtn = false;

	public Button coinGroupButton;
	public Button energyGroupButton;

	public override void Show() {
		base.Show();
		RegEvents();

		energyCount.text = string.Format("{0}", WalletManager.Instance.Hearts);
		// The button and the loading spinner are opposites: with no ad ready the spinner shows and
		// the button stays disabled until OnVideoLoaded enables it.
		bool isLoaded = AppRewardAd.MoreTime.IsLoadedWhenShow();
		addTimeButton.interactable = isLoaded;
		addTimeLoading.gameObject.SetActive(!isLoaded);
		addTimeVideo.gameObject.SetActive(isLoaded);
		infiniteImg.gameObject.SetActive(WalletManager.Instance.IsHeartsInfinite());
		failureLight.DOFade(1f, 0.5f);
		failureFoot.DOFade(1f, 0.5f);
		failureFootLight.DOFade(1f, 0.5f);
		// Exact float comparison: only a 3:4 screen, e.g. 1536x2048 giving 0.75, moves the title
		// to world y -2; any other ratio moves it to -0.2.
		if (((float)Screen.width / (float)Screen.height) == 0.75f) {
			title.transform.DOMoveY(-2f, 0.8f).SetEase(Ease.OutBack);
		} else {
			title.transform.DOMoveY(-0.2f, 0.8f).SetEase(Ease.OutBack);
		}
		for (int i = 0; i < title.childCount; i++) {
			title.GetChild(i).GetComponent<Text>().DOFade(1f, 3f);
		}
		// The buttons start fully transparent and fade in over 0.3 s, starting once the 0.8 s
		// title slide has finished.
		CustomUtil.SetGroupAlpha(btn1.gameObject, 0f);
		Timer.Schedule(0.8f, () => {
			CustomUtil.DoGroupFade(btn1.gameObject, 1f, 0.3f);
		}, this);

		Animator anim = energyImg.GetComponent<Animator>();
		if (anim && WalletManager.Instance.IsHeartsInfinite()) {
			anim.enabled = false;
		}

		//reduce life
		int rest = WalletManager.Instance.ConsumeHeart();
		if (rest == 0 && !WalletManager.Instance.IsHeartsInfinite()) {
			DialogUtil.ShowDialog("EnergyDialog");
			FirebaseAnalyticsUtil.SendEvent("game_over");
		}

		int totalFailedCount = CPlayerPrefs.GetTotalFailCount();
		// The stored count stops growing at 4, so the check below first passes on the fourth
		// failure, and the record-log flag sends level_fail_4 only once.
		if (totalFailedCount < 4) {
			CPlayerPrefs.RecordTotalFailCount();
		}

		if (!CPlayerPrefs.IsRecordLog("level_fail_4") && CPlayerPrefs.GetTotalFailCount() >= 4) {
			FirebaseAnalyticsUtil.SendEvent("level_fail_4");
			CPlayerPrefs.SetRecordLog("level_fail_4");
		}

		FirebaseAnalyticsUtil.recordUserBehavior("Timeisup_show");
		var energygroup = energyGroupButton.GetComponent<EnergyGroup>();
		if (energygroup != null) {
			energygroup.SetLogTag("Timeisup_head_live");
		}
		var coingroup = coinGroupButton.GetComponent<CoinGroup>();
		if (coingroup != null) {
			coingroup.SetLogTag("Timeisup_head_coins");
		}
	}

	private void OnDestroy() {
		UnRegEvents();
	}

	protected override bool HandleBackEvent() {
		OnLevelListClicked();
		return true;
	}

	public void OnLevelListClicked() {
		SceneNavigator.GotoLevelList();
		SoundManager.ClickSound();
		FirebaseAnalyticsUtil.recordUserBehavior("Timeisup_head_back");
	}

	public void OnTryAgain() {
		SoundManager.ClickSound();

		// With zero hearts and no infinite mode, the player goes to the energy dialog instead of
		// restarting the current chapter and level.
		if (WalletManager.Instance.Hearts <= 0 && !WalletManager.Instance.IsHeartsInfinite()) {
			DialogUtil.ShowDialog("EnergyDialog");
		}
		else {
			SceneNavigator.GotoLevel(LevelManager.Instance.CurrentChapter, LevelManager.Instance.CurrentLevel);
			FirebaseAnalyticsUtil.recordUserBehavior("Timeisup_retry");
		}
	}

	public void OnEnergyChange(int energy) {
		// After 0.6 s the old number is copied to the overlay text, which moves down 160 units and
		// fades out over 1 s, while the real text is set to the new value at alpha 0 and fades in
		// from 0.3 s.
		Timer.Schedule(0.6f, () => {
			energyCountAnim.text = energyCount.text;
			energyCountAnim.gameObject.SetActive(true);
			energyCount.text = string.Format("{0}", energy);
			UnityUtil.SetAlpha(energyCount, 0f);
			DOTween.Sequence()
				.Append(energyCountAnim.GetComponent<RectTransform>().DOAnchorPosY(-160f, 1f).SetEase(Ease.OutCirc))
				.Join(energyCountAnim.DOFade(0f, 1f).SetEase(Ease.OutCirc))
				.Insert(0.3f, energyCount.DOFade(1f, 0.6f));
		}, this);

		// This only turns the infinite marker on; nothing here hides it again.
		if (WalletManager.Instance.IsHeartsInfinite()) {
			infiniteImg.gameObject.SetActive(true);
		}
	}

	public void OnExtraTimeBtnClick() {
		isClickVideoBtn = true;
		VideoController.Instance.TryLookVideo(AppRewardAd.MoreTime);
	}

	private void RegEvents() {
		GameEvents.EnergyChangeEvent.AddListener(OnEnergyChange);
		Reg.EventDispatcher.AddEventListener<AppEvent<string>>("moreTimeVideoRewarded", OnVideoReward);
		Reg.EventDispatcher.AddEventListener<AppEvent>("moreTimeVideoLoaded", OnVideoLoaded);
		Reg.EventDispatcher.AddEventListener<AppEvent>("moreTimeVideoClosed", OnVideoClosed);
	}

	private void UnRegEvents() {
		GameEvents.EnergyChangeEvent.RemoveListener(OnEnergyChange);
		Reg.EventDispatcher.RemoveEventListener<AppEvent<string>>("moreTimeVideoRewarded", OnVideoReward);
		Reg.EventDispatcher.RemoveEventListener<AppEvent>("moreTimeVideoLoaded", OnVideoLoaded);
		Reg.EventDispatcher.RemoveEventListener<AppEvent>("moreTimeVideoClosed", OnVideoClosed);
	}

	private void OnVideoReward(AppEvent<string> evt) {
		isRewarded = true;
	}

	private void OnVideoLoaded(AppEvent evt) {
		if (!isClickVideoBtn && !isRewarded) { addTimeButton.interactable = true; }
	}

	private void OnVideoClosed(AppEvent evt) {
		// A close without a preceding reward does nothing; otherwise the flag is reset first, and
		// the add-time event carries BottomBar.ADD_TIME_ON_FAIL.
		if (isRewarded) {
			isRewarded = false;

			this.Close();
			WalletManager.Instance.AddHearts(1);

			GameEvents.GameAddTimeEvent.Invoke(BottomBar.ADD_TIME_ON_FAIL);
		}
	}
}
