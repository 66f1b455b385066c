/*
 * Home scene controller. Start first handles a launch from a notification. Some notifications go
 * straight into the current level, refilling hearts if they are empty. Others schedule a reward
 * dialog and let the normal home setup continue: the pulsing finger, home music, analytics tags
 * and a preload of the free-coin ad. Back opens the quit dialog, and Play is blocked only when no
 * hearts are available.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HomeController: BaseController
{
	public Image finger;
	public Button coinGroupButton;
	public Button energyGroupButton;

	public Sprite fingerPressed;

	void Start()
	{
		// True means jump straight into the level. Hearts are refilled first so that entry is not
		// blocked at zero.
		if (OnHandleNotification()) {
			if (WalletManager.Instance.Hearts <= 0) {
				WalletManager.Instance.RefillHearts();
			}
			SceneNavigator.GotoLevel(LevelManager.Instance.CurrentChapter, LevelManager.Instance.CurrentLevel);
			AppRewardAd.Relive.LoadAd();
			return;
		}

		// Each cycle grows to 1.1 at full alpha over 1 s, shrinks to 1 at half alpha over 1 s,
		// then pauses 0.4 s, for 2.4 s in all. SetLoops(-1) repeats it forever.
		Sequence sequence = DOTween.Sequence();
		sequence.Append(finger.transform.DOScale(1.1f, 1f)).Join(finger.DOFade(1f, 1f));
		sequence.Append(finger.transform.DOScale(1f, 1f)).Join(finger.DOFade(0.5f, 1f)).AppendInterval(0.4f);
		sequence.SetLoops(-1);

		if (!CPlayerPrefs.GetBool("is_quiet_music")) {
            SoundManager.PlayHomeMusic();
        }

		EnergyGroup energyGroup = energyGroupButton.GetComponent<EnergyGroup>();
		if (energyGroup != null) {
			energyGroup.SetLogTag("Home_head_live");
		}
		CoinGroup coinGroup = coinGroupButton.GetComponent<CoinGroup>();
		if (coinGroup != null) {
			coinGroup.SetLogTag("Home_head_coins");
		}
		if (!AppRewardAd.FreeCoin.IsLoaded()) {
			AppRewardAd.FreeCoin.LoadAd();
		}
	}

	/// <summary>
	/// Checks run in order and the first match wins. Each Reg flag stops a notification from being
	/// handled again while it stays set. Hint adds one free hint. Unlimited energy and welcome
	/// reward return false so home setup continues, and their dialogs open after 1.2 s and 0.8 s.
	/// </summary>
	private bool OnHandleNotification()
	{
		if (!Reg.isHintNotifyHandled && PlatformUtils.IsFromHintNotify()) {
			UserStrategy.AddFreeHint(1);
			Reg.isHintNotifyHandled = true;
			return true;
		}
		if (!Reg.isNewChapterNotifyHandled && PlatformUtils.IsFromNewChapterNotify()) {
			Reg.isNewChapterNotifyHandled = true;
			return true;
		}
		// Skipped while hearts are already infinite. The flag then stays unset, so the
		// notification can be handled later.
		if (!Reg.isUnlimitedEnergyNotifyHandled && PlatformUtils.IsFromUnlimitedEnergyNotify() && !WalletManager.Instance.IsHeartsInfinite()) {
			Timer.Schedule(1.2f, () => {
				DialogUtil.ShowDialogWithContext("GiftRemindDialog", new GiftRemindDialogContext(true, 10));
				UserStrategy.AddInfiniteLifeEndTime();
			}, this);
			Reg.isUnlimitedEnergyNotifyHandled = true;
			return false;
		}
		if (!Reg.isClueNotifyHandled && PlatformUtils.IsFromClueNotify()) {
			Reg.isClueNotifyHandled = true;
			return true;
		}
		if (!Reg.isWelcomRewardClaimed && PlatformUtils.IsShowWelcomReward())
		{
			Timer.Schedule(0.8f, ()=>
			{
				DialogUtil.ShowDialogWithContext("GiftRemindDialog",
					new GiftRemindDialogContext(RewardType.Coin, RewardManager.GetWelcomRewardCoins()));
				PlatformUtils.RecordWelcomRewardShow();
			}, this);
			Reg.isWelcomRewardClaimed = true;
			return false;
		}
		return false;
	}

	/// <summary>
	/// Consumes the back press and opens QuitDialog instead.
	/// </summary>
	override protected bool HandleBackEvent()
	{
		DialogUtil.ShowDialog("QuitDialog");
		return true;
	}

	public void OnSettingsClicked()
	{
		SoundManager.ClickSound();
		DialogUtil.ShowDialog("SettingDialog");

		FirebaseAnalyticsUtil.recordUserBehavior("Home_head_setting");
	}

	public void OnPlayButtonClicked()
	{
		// Set even when the missing-hearts check below stops the level from opening.
		UserStrategy.HasEnteredLevel = true;
		if (WalletManager.Instance.Hearts <= 0 && !WalletManager.Instance.IsHeartsInfinite()) {
			DialogUtil.ShowDialog("EnergyDialog");
			return;
		}

		finger.sprite = fingerPressed;
		// Plays the click only if the sound pref isn't set to quiet.
		if (!CPlayerPrefs.GetBool("is_quiet_sound")) {
			SoundManager.ClickSound();
		}
		SceneNavigator.GotoLevel(LevelManager.Instance.CurrentChapter, LevelManager.Instance.CurrentLevel);
		AppRewardAd.Relive.LoadAd();

		FirebaseAnalyticsUtil.recordUserBehavior("Home_start");
		PlatformUtils.LogFBEvent("fb_mobile_complete_registration");
	}

	private void OnCoinClicked()
	{
		DialogUtil.ShowDialog("ShopDialog");
	}
}
