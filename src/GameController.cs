/*
 * Runs one level of a tap-the-differences round. Start reads the level time and penalty, builds a
 * session from LevelManager, hands it to gameArea and bottomBar, and subscribes to game and
 * dispatcher events; OnDestroy removes those subscriptions. Taps, hints, pause, timeout and win
 * each come in as event or button callbacks. These callbacks move gameState between Ready, Pause
 * and GameOver and block or unblock clicks on gameArea. Hints are given free, after a reward video
 * or after an interstitial, depending on UserStrategy modes. Win and fail schedule their dialogs
 * and ads through Timer and send analytics.
 */
using DG.Tweening;
using static Reg;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GameController : BaseController
{
	private static AppEventDispatcher RegEventDispatcher => Reg.EventDispatcher;
	/// <summary>
	/// OnWin waits until at least this long after the last clue collection before showing its
	/// result, so the collection animation can finish first.
	/// </summary>
	private const float TIME_DELAY_AFTER_COLLECT_CLUE = 2.8f;
	/// <summary>
	/// Seconds of no progress before the hint button starts animating. LateUpdate counts this down,
	/// and a match or a hint click restarts it.
	/// </summary>
	private const float TIME_WAIT_SHOW_HINT_BTN_ANIM = 10f;

	/// <summary>
	/// Read from ConfigController in Start. Together with the penalty it caps how many reduce-timer
	/// popups appear: a total of 60 and a penalty of 10 give popups for the first 6 wrong taps.
	/// </summary>
	private float TIME_TOTAL;
	private float TIME_DECREASE_ON_WRONG;

	/// <summary>
	/// Level ids whose synopsis plays without the refer-keyword condition that ShowSynopsis applies
	/// to every other level.
	/// </summary>
	private static int[] NORMAL_SYNOPSIS = new int[] { 81, 69 };

	public Canvas canvas;
	public GameArea gameArea;
	public BottomBar bottomBar;
	public HintButton hintButton;
	public GameObject hintTipPrefab;
	public GameObject reduceTimerPrefab;

	public GameObject[] synopses;
	public StoryEnding[] endings;

	[SerializeField] private FloatIAPGuideButton specialOfferEntry;
	/// <summary>
	/// Hands and their looping sequences share an index, so guideHandTutors[i] always animates
	/// guideHand[i].
	/// </summary>
	private GameObject[] guideHand = new GameObject[2];
	private Sequence[] guideHandTutors = new Sequence[2];
	public GameObject guideHandPrefab;

	private float waitToShowHintBtnAnim = TIME_WAIT_SHOW_HINT_BTN_ANIM;
	/// <summary>
	/// Static, so it outlives each controller instance: a level's synopsis plays at most once while
	/// the process runs.
	/// </summary>
	private static HashSet<int> synopsisPlayedLevel;

	private GameSession gameSession;
	private GameState gameState;

	private int wrongCount = 0;
	private bool isRewarded = false;
	/// <summary>
	/// Once set, every later hint click in video mode shows a hint straight away for the rest of
	/// this level, with no ad and no free-hint cost.
	/// </summary>
	private bool immediateHint = false;
	private int watchHintAdCount = 0;
	/// <summary>
	/// Set by ShowHint and cleared by the FloatHint completion callback; while it is true, hint
	/// clicks only play a click sound.
	/// </summary>
	private bool isHintOnGoing = false;
	private bool showHintAfterRewarded;
	/// <summary>
	/// Set when a hint is given now with its video owed later; the win or fail path then plays that
	/// video.
	/// </summary>
	private bool showVideoAdAfterWin;

	private ChapterInfo chapterInfo;
	private LevelInfo levelInfo;
	private int chapter;
	private int level;
	private int matchCount = 0;
	/// <summary>
	/// Real time of the last clue match, which OnWin uses to stretch its delay.
	/// </summary>
	private float collectClueTime;

	private bool timeOutHasShown;
	/// <summary>
	/// Set when the owed after-win video is closed without a reward and hearts are not infinite; it
	/// is passed on to the win and ending dialogs.
	/// </summary>
	private bool isVideoAdCheat;

	// only created if necessary
	private FloatVideoAd floatVideoAd;
	private InHouseAdLargeImg inHouseAdLargeImg;

	private void Start()
	{
		TIME_TOTAL = ConfigController.GetLevelTime();
		TIME_DECREASE_ON_WRONG = ConfigController.GetPunishTime();

		if (!CPlayerPrefs.GetBool("is_quiet_music", false))
		{
			SoundManager.PlayLevelMusic();
		}

		// Play is not Ready until the page transition ends, so OnFreeHintClick ignores taps before
		// then.
		Timer.Schedule(TransitionHelper.PageTransitionDuration, () =>
		{
			gameState = GameState.Ready;			
		}, this);

		chapter = LevelManager.Instance.CurrentChapter;
		chapterInfo = LevelManager.Instance.GetCurrentChapter();
		level = LevelManager.Instance.CurrentLevel;
		levelInfo = LevelManager.Instance.GetLevelInfo(chapterInfo, level);

		gameSession = LevelManager.Instance.CreateSession(chapterInfo, levelInfo);
		gameArea.SetGameSession(gameSession);
		SetupBottomBar();



		GameEvents.GameWinEvent.AddListener(OnWin);
		GameEvents.GameResumeEvent.AddListener(OnResume);
		GameEvents.GamePauseEvent.AddListener(OnPause);
		GameEvents.ClickMatchedEvent.AddListener(OnMatchedEvent);
		GameEvents.ClickWrongEvent.AddListener(OnWrongEvent);
		GameEvents.ClickMatchedPositionEvent.AddListener(OnMatchedPositionEvent);
		GameEvents.ReliveTimerDialogResume.AddListener(OnReliveTimerDialogResume);
		GameEvents.GameAddTimeEvent.AddListener(OnAddTimeVideoRewarded);
		RegEventDispatcher.AddEventListener<AppEvent>("hintVideoLoaded", OnVideoLoaded);
		RegEventDispatcher.AddEventListener<AppEvent<string>>("hintVideoRewarded", OnVideoReward);
		RegEventDispatcher.AddEventListener<AppEvent>("hintVideoClosed", OnVideoClosed);

		PreLoadAds();

		if (UserStrategy.ShouldHintCostCoin())
		{
			specialOfferEntry.gameObject.SetActive(IapStrategy.IsInIAPGuideShowTime());
			RegEventDispatcher.AddEventListener<AppEvent<int>>("show_float_iap_guide", ShowFloatIAPGuide);
		}
		else
		{
			specialOfferEntry.gameObject.SetActive(false);
		}

		ShowSynopsis();

		// The very first level shows the tutorial hands with no target answer; each later match
		// moves them through OnMatchedEvent.
		if (chapter == 1 && level == 1)
		{
			ShowGuideHand(-1);
		}
		else
		{
			TryShowIapGuide();
		}
        
        UserStrategy.ShowNotificationGuide();

		// Counts level starts. The win path resets it to 0 when the interstitial is shown or when
		// the display level is a multiple of 10.
		UserStrategy.retryCountForAd++;
		UserStrategy.RecordCurPlayLevel();
	}

	/// <summary>
	/// Warms up the ads this level may need: the more-time video always, then the hint ad that
	/// matches the current hint mode. Each load is skipped if that ad is already loaded.
	/// </summary>
	void PreLoadAds()
	{
		if (!AppRewardAd.MoreTime.IsLoaded())
		{
			AppRewardAd.MoreTime.LoadAd();
		}

		if (UserStrategy.ShouldHintCostCoin())
		{
			if (UserStrategy.IsHintInterstialAdMode())
			{
				if (!AppInterstialAd.isAdLoaded(AppInterstialAd.ENUM_INTERSTIAL_ID.HintAd1))
				{
					AppInterstialAd.LoadAd(AppInterstialAd.ENUM_INTERSTIAL_ID.HintAd1);
				}
			}
			else if (UserStrategy.IsHintMultipleVideoAdMode())
			{
				if (!AppRewardAd.HintTest2.IsLoaded())
				{
					AppInterstialAd.LoadAd(AppInterstialAd.ENUM_INTERSTIAL_ID.HintAd2);
				}
			}
			else if (UserStrategy.IsHintOneVideoAdMode()) {
				if (!AppRewardAd.HintTest1.IsLoaded())
				{
					AppInterstialAd.LoadAd(AppInterstialAd.ENUM_INTERSTIAL_ID.HintAd3);
				}
			}
            else
            {
				if (!AppRewardAd.Hint.IsLoaded())
				{
					AppRewardAd.Hint.LoadAd();
				}
			}
		} else if (!AppRewardAd.Hint.IsLoaded())
		{
			AppRewardAd.Hint.LoadAd();
		}

		PreLoadFloatVideoAds();
		PreLoadInHouseAdsInFinal();
	}

	/// <summary>
	/// Runs once per frame to advance the idle countdown for the hint button.
	/// </summary>
	void LateUpdate()
	{
		TimingForHintButtonAnim();
	}

	/// <summary>
	/// An order of -1 means no target answer. Any other value is a 1-based answer order, so order 2
	/// points the hands at Answers[1].
	/// </summary>
	void ShowGuideHand(int order)
	{
		// Both hands are created together on first use and reused on later calls. Each call
		// replaces the looping sequence on them.
		if (guideHand[0] == null)
		{
			guideHand[0] = Instantiate(guideHandPrefab);
			guideHand[1] = Instantiate(guideHandPrefab);
		}

		for (int i = 0; i < guideHand.Length; i++)
		{
			guideHand[i].transform.GetChild(0).gameObject.SetActive(true);
			Image handImage = guideHand[i].transform.GetChild(0).GetComponent<Image>();
			guideHand[i].transform.localScale = new Vector3(1f, 1f, 1f);

			// Kills the previous sequence so repeated calls do not stack looping tweens on the
			// same hand.
			guideHandTutors[i]?.Kill();
            Sequence showTutor = DOTween.Sequence();
			guideHandTutors[i] = showTutor;

			// One loop is a 2 s fade-in, a 0.1 s fade-out, then three pulses to 1.2x and back at
			// 0.5 s each way: 5.1 s in total, repeated forever by SetLoops(-1).
			showTutor.Append(handImage.DOFade(1, 2f));
			showTutor.Append(handImage.DOFade(0, 0.1f));
			showTutor.Append(guideHand[i].transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.5f));
			showTutor.Append(guideHand[i].transform.DOScale(new Vector3(1f, 1f, 1f), 0.5f));
			showTutor.Append(guideHand[i].transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.5f));
			showTutor.Append(guideHand[i].transform.DOScale(new Vector3(1f, 1f, 1f), 0.5f));
			showTutor.Append(guideHand[i].transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.5f));
			showTutor.Append(guideHand[i].transform.DOScale(new Vector3(1f, 1f, 1f), 0.5f));
			showTutor.SetLoops(-1);
		}

		if (order == -1)
		{
			gameArea.SetGuideHand(guideHand, null);
		}
		else
		{
			Debug.Log(order - 1);
			gameArea.SetGuideHand(guideHand, gameSession.Answers[order - 1]);
		}
	}

	/// <summary>
	/// Mirrors the subscriptions made in Start, so handlers are not called on a destroyed
	/// controller.
	/// </summary>
	void OnDestroy()
	{
		GameEvents.GameWinEvent.RemoveListener(OnWin);
		GameEvents.GameResumeEvent.RemoveListener(OnResume);
		GameEvents.GamePauseEvent.RemoveListener(OnPause);
		GameEvents.ClickMatchedEvent.RemoveListener(OnMatchedEvent);
		GameEvents.ClickWrongEvent.RemoveListener(OnWrongEvent);
		GameEvents.ClickMatchedPositionEvent.RemoveListener(OnMatchedPositionEvent);
		GameEvents.ReliveTimerDialogResume.RemoveListener(OnReliveTimerDialogResume);
		GameEvents.GameAddTimeEvent.RemoveListener(OnAddTimeVideoRewarded);
		RegEventDispatcher.RemoveEventListener<AppEvent>("hintVideoLoaded", OnVideoLoaded);
		RegEventDispatcher.RemoveEventListener<AppEvent<string>>("hintVideoRewarded", OnVideoReward);
		RegEventDispatcher.RemoveEventListener<AppEvent>("hintVideoClosed", OnVideoClosed);
		RegEventDispatcher.RemoveEventListener<AppEvent<int>>("show_float_iap_guide", ShowFloatIAPGuide);
	}

	/// <summary>
	/// The back key opens the pause flow, and returning true marks the key as handled.
	/// </summary>
	protected override bool HandleBackEvent()
	{
		OnPauseClick();
		return true;
	}

	/// <summary>
	/// Handles a correct tap. On the first match only, it preloads the double-reward video and the
	/// first-coin interstitial if this display level can use them.
	/// </summary>
	void OnMatchedEvent(int answerOrder)
	{
		SoundManager.RightSound();
		hintButton.StopAnim();
		ResetTimingForHintButtonAnim();

		matchCount++;
		var displayLevel = LevelManager.Instance.GetDisplayLevel();

		if (matchCount == 1 && GiftManager.Instance.IsShowRewardButton(displayLevel)
		    && !AppRewardAd.Double.IsLoaded())
		{
			AppRewardAd.Double.LoadAd();
		}

		if (matchCount == 1 && UserStrategy.ShouldShowInterstialAd(displayLevel) &&
		    !AppInterstialAd.isAdLoaded(AppInterstialAd.ENUM_INTERSTIAL_ID.FirstCoinAd))
		{
			AppInterstialAd.LoadAd(AppInterstialAd.ENUM_INTERSTIAL_ID.FirstCoinAd);
		}

		if (chapter == 1 && level == 1)
		{
			ShowGuideHand(answerOrder);
		}
		FirebaseAnalyticsUtil.recordUserBehavior("Play_tap_ok_" + matchCount);
	}

	/// <summary>
	/// Looks up the clue whose Order equals the matched answer's. If one is found, it is collected
	/// after 0.3 s and the fireworks wait 2.2 s. If none is found, the fireworks start at once and
	/// Bingo receives a null sprite.
	/// </summary>
	protected void OnMatchedPositionEvent(AnswerPosition answerPosition)
	{
		if (answerPosition == null)
			return;

		float delay = 0f;
		Sprite clueSprite = null;
		foreach (Clue clue in levelInfo.Clues)
		{
			if (clue.Order == answerPosition.Order)
			{
				clueSprite = clue.GetSprite(); 
				collectClueTime = Time.realtimeSinceStartup;
				Timer.Schedule(0.3f, () =>
				{
					ClueCollection.Collect(canvas.transform, clueSprite);
				}, this);
				delay = 2.2f;
				// Counts the clue only when this display level has not been passed before, so
				// replaying a level adds nothing.
				if (LevelManager.Instance.GetDisplayLevel() > LevelManager.Instance.GetPassedDisplayLevel())
				{
					UserStrategy.OnClueFound();
				}
				break;

			}
		}

		DifferencesListItem diffItem = bottomBar.Bingo(clueSprite);
		Timer.Schedule(delay, () =>
		{
			ClueFireworksAnim.Show(answerPosition.AnswerTransform, diffItem.transform, null);
		}, this);
	}

	/// <summary>
	/// Handles a wrong tap: penalty popup, persistent counters, feedback and hint-button animation.
	/// </summary>
	void OnWrongEvent()
	{
		if (wrongCount < TIME_TOTAL / TIME_DECREASE_ON_WRONG)
		{
			Instantiate(reduceTimerPrefab, canvas.transform);
		}

		// The stored total stops at 5, so the one-time level_error_5 event below is sent only
		// once.
		if (CPlayerPrefs.GetTotalWrongCount() < 5)
		{
			CPlayerPrefs.RecordTotalWrongCount();
		}

		if (!CPlayerPrefs.IsRecordLog("level_error_5") && CPlayerPrefs.GetTotalWrongCount() >= 5)
		{
			FirebaseAnalyticsUtil.SendEvent("level_error_5", null);
			CPlayerPrefs.SetRecordLog("level_error_5");
		}

		SoundManager.WrongSound();
		bottomBar.Wrong();
		Vibrate();
		wrongCount++;
		if (wrongCount >= 1)
		{
			hintButton.PlayAnim();
		}

		// Behaviour events are recorded for the first 9 wrong taps only.
		if (wrongCount < 10)
		{
			FirebaseAnalyticsUtil.recordUserBehavior("Play_tap_error_" + wrongCount);
		}
	}

	void Vibrate()
	{
		Handheld.Vibrate();
	}

	void SetupBottomBar()
	{
		bottomBar.SetDifferencesCount(gameSession.Answers.Length);
		bottomBar.OnTimeoutAction = OnTimeout;
	}

	public void OnPauseClick()
	{
		// Quitting from the pause dialog counts as using a heart once 30 or more seconds have
		// passed.
		bool ConsumesHeartIfQuit = bottomBar.GetElapsedTime() >= 30;
		DialogUtil.ShowDialogWithContext("PauseDialog", new PauseDialogContext { ConsumesHeartIfQuit = ConsumesHeartIfQuit });
		gameState = GameState.Pause;
		bottomBar.Pause();
		gameArea.BlockClick(true);
		FirebaseAnalyticsUtil.recordUserBehavior("Play_pause");
	}

	public void OnResume()
	{
		// Resume is ignored after a win or fail, so a closing dialog cannot restart the timer.
		if (gameState == GameState.GameOver)
		{
			return;
		}

		gameState = GameState.Ready;
		bottomBar.Resume();
		gameArea.BlockClick(false);
	}

	public void OnPause()
	{
		gameState = GameState.Pause;
		bottomBar.Pause();
		gameArea.BlockClick(true);
	}

	/// <summary>
	/// Unlike OnResume, this resets the bottom-bar timer for a fresh attempt.
	/// </summary>
	public void OnRelive()
	{
		gameState = GameState.Ready;
		bottomBar.Reset();
		gameArea.BlockClick(false);
	}

	/// <summary>
	/// The idle animation is stopped and its countdown restarted on every click, even when a hint
	/// is already in progress.
	/// </summary>
	public void OnHintClick()
	{
		hintButton.StopAnim();
		ResetTimingForHintButtonAnim();

		if (isHintOnGoing)
		{
			SoundManager.ClickSound();
			return;
		}

		// Interstitial and multi-video modes have their own handlers. Every other case, including
		// one-video mode, uses video mode, which picks HintTest1 or Hint through the helpers
		// below.
		if (UserStrategy.ShouldHintCostCoin())
		{
            if (UserStrategy.IsHintInterstialAdMode())
            {
                OnHintClickedInIntertialAdMode();
            }
            else if (UserStrategy.IsHintMultipleVideoAdMode())
            {
                OnHintClickedInMulitVideoMode();
            }
            else
            {
                OnHintClickedInVideoMode();
            }
		} else
		{
			OnHintClickedInVideoMode();
		}
	}

	/// <summary>
	/// Tries a free hint first, then paying with coins. If neither is possible, it pauses the game
	/// and opens the shop.
	/// </summary>
	private void OnHintClickedInCoinMode()
	{
		if (UserStrategy.GetFreeHint() > 0)
		{
			SoundManager.HintSound();
			UserStrategy.CosumeFreeHint();
			AnswerPosition answerPosition = ShowHint();
			LogHint(answerPosition, true);
			FirebaseAnalyticsUtil.recordUserBehavior("Play_hint_free");
		} else if (WalletManager.Instance.Coins >= WalletManager.HintCost)
		{
			SoundManager.HintSound();
			WalletManager.Instance.ConsumeCoins(WalletManager.HintCost);
			AnswerPosition answerPosition = ShowHint();
			LogHint(answerPosition, false);
			FirebaseAnalyticsUtil.recordUserBehavior("Play_hint_coin");
		} else
		{
			GameEvents.GamePauseEvent.Invoke();
			DialogUtil.ShowDialogWithContext("ShopDialog", new ShopDialogContext(true));
		}
	}

	/// <summary>
	/// Checks in order: an immediate hint already earned, a free hint, no ad available, a hint now
	/// with the video owed after the win, and otherwise playing the video first.
	/// </summary>
	private void OnHintClickedInVideoMode()
	{
		if (immediateHint)
		{
			SoundManager.HintSound();
			var answerPosition = ShowHint();
			LogHint(answerPosition, true);
			FirebaseAnalyticsUtil.recordUserBehavior("Play_hint_free");
		}
		else if (UserStrategy.GetFreeHint() > 0)
		{
			SoundManager.HintSound();
			immediateHint = true;
			UserStrategy.CosumeFreeHint();
			AnswerPosition answerPosition = ShowHint();
			LogHint(answerPosition, true);
			FirebaseAnalyticsUtil.recordUserBehavior("Play_hint_free");
		}
		else if (!IsHintLoaded())
		{
			SoundManager.ClickSound();
			PlatformUtils.ShowToast("Ads is not available, try again later.");
			LoadHintAd();
			FirebaseAnalyticsUtil.recordUserBehavior("Play_hint_adunfill");
		}
		else if (UserStrategy.ShowHintVideoAfterWin())
		{
			SoundManager.HintSound();
			// The hint is given now and the video is owed. ShowInterstitialAdOrHintAd or OnFail
			// plays it later.
			showVideoAdAfterWin = true;
			immediateHint = true;
			Instantiate(hintTipPrefab, canvas.transform);
			AnswerPosition answerPosition = ShowHint();
			LogHint(answerPosition, true);
			FirebaseAnalyticsUtil.recordUserBehavior("Play_hint_adfill");
		}
		else
		{
			SoundManager.ClickSound();
			// The hint is not shown here. OnVideoClosed shows it if the video reports a reward.
			showHintAfterRewarded = true;
			ShowHintAd();
		}
	}

	/// <summary>
	/// IsHintLoaded, LoadHintAd and ShowHintAd make the same HintTest1-or-Hint choice, so the ad
	/// that is checked is the one that gets loaded and shown.
	/// </summary>
	private bool IsHintLoaded()
	{
		if (UserStrategy.IsHintOneVideoAdMode())
        {
			return AppRewardAd.HintTest1.IsLoadedWhenShow();
        }
        else
        {
			return AppRewardAd.Hint.IsLoadedWhenShow();
        }
	}

	private void LoadHintAd()
	{
		if (UserStrategy.IsHintOneVideoAdMode())
		{
			AppRewardAd.HintTest1.LoadAd();
		}
		else
		{
			AppRewardAd.Hint.LoadAd();
		}
	}

	private void ShowHintAd()
	{
		if (UserStrategy.IsHintOneVideoAdMode())
		{
			AppRewardAd.HintTest1.ShowAd();
		}
		else
		{
			AppRewardAd.Hint.ShowAd();
		}
	}

	/// <summary>
	/// Like video mode but with the HintTest2 video. It has no immediate-hint or owed-video branch,
	/// and the ad branch shows no hint itself.
	/// </summary>
	private void OnHintClickedInMulitVideoMode()
	{
		if (UserStrategy.GetFreeHint() > 0)
		{
			SoundManager.HintSound();
			immediateHint = true;
			UserStrategy.CosumeFreeHint();
			AnswerPosition answerPosition = ShowHint();
			LogHint(answerPosition, true);
			FirebaseAnalyticsUtil.recordUserBehavior("Play_hint_free");
		}
		else if (!AppRewardAd.HintTest2.IsLoadedWhenShow())
		{
			SoundManager.ClickSound();
			PlatformUtils.ShowToast("Ads is not available, try again later.");

			AppRewardAd.HintTest2.LoadAd();
			FirebaseAnalyticsUtil.recordUserBehavior("Play_hint_adunfill");
		}
		else
		{
			SoundManager.ClickSound();
			AppRewardAd.HintTest2.ShowAd();
		}
	}

	private void OnHintClickedInIntertialAdMode()
	{
		if (UserStrategy.GetFreeHint() > 0)
		{
            SoundManager.HintSound();
			immediateHint = true;
            UserStrategy.CosumeFreeHint();
			AnswerPosition answerPosition = ShowHint();
			LogHint(answerPosition, true);
			FirebaseAnalyticsUtil.recordUserBehavior("Play_hint_free");
		}
		else if (!AppInterstialAd.isAdLoaded(AppInterstialAd.ENUM_INTERSTIAL_ID.HintAd1))
		{
			SoundManager.ClickSound();
			PlatformUtils.ShowToast("Ads is not available, try again later.");

            AppInterstialAd.LoadAd(AppInterstialAd.ENUM_INTERSTIAL_ID.HintAd1);
			FirebaseAnalyticsUtil.recordUserBehavior("Play_hint_adunfill");
		}
		else
		{
			// Shows the interstitial, then starts loading the next one. The hint appears 1 s later
			// whatever the ad outcome.
			SoundManager.ClickSound();
            AppInterstialAd.ShowAd(AppInterstialAd.ENUM_INTERSTIAL_ID.HintAd1);
            AppInterstialAd.LoadAd(AppInterstialAd.ENUM_INTERSTIAL_ID.HintAd1);
			Timer.Schedule(1f, () => {
				LogHint(ShowHint(), false);
			}, this);
			
		}
	}

	/// <summary>
	/// Works only while play is Ready. It always uses the Hint video, whatever the hint mode, or
	/// opens the coins dialog if the strategy asks for it.
	/// </summary>
	public void OnFreeHintClick()
	{
		if (gameState != GameState.Ready)
		{
			return;
		}

		SoundManager.ClickSound();
		if (!AppRewardAd.Hint.IsLoadedWhenShow())
		{
			PlatformUtils.ShowToast("Ads is not available, try again later.");

			AppRewardAd.Hint.LoadAd();
			return;
		}

		if (UserStrategy.ShouldShowGetCoinsDialog())
		{
			DialogUtil.ShowDialog("GetCoinsDialog");
		} else
		{
			AppRewardAd.Hint.ShowAd();
		}
	}

	public void OnTimeout()
	{
		OnFail();
	}

	/// <summary>
	/// The GameOver guard makes repeated timeouts or fail calls act once.
	/// </summary>
	public void OnFail()
	{
		if (gameState == GameState.GameOver)
		{
			return;
		}

		gameState = GameState.GameOver;
		gameArea.BlockClick(true);
		gameArea.HideHint();
		bottomBar.OnFail();

		Timer.Schedule(0.6f, () =>
		{
			SoundManager.FailSound();

			// In coin-hint mode the time-out dialog always appears. Otherwise it appears only on
			// the first timeout of the level, and only when coins cover more time; later timeouts
			// go to the failure dialog.
			if (UserStrategy.ShouldHintCostCoin())
			{
				DialogUtil.ShowDialogWithContext("TimeOutDialog", new TimeOutDialogContext(chapter, false) { PlayHintOnFail = showVideoAdAfterWin });
			} else
			{
				float delay = 2.3f;
				if (!timeOutHasShown && WalletManager.Instance.Coins >= WalletManager.MoreTimeCoins)
				{
					timeOutHasShown = true;
					DialogUtil.ShowDialogWithContext("TimeOutDialog", new TimeOutDialogContext(chapter, false) { PlayHintOnFail = showVideoAdAfterWin });
				}
				else
				{
					// An owed hint video plays 2.3 s after the failure dialog opens.
					if (showVideoAdAfterWin)
					{
						Timer.Schedule(delay, () =>
						{
							ShowHintAd();
							FirebaseAnalyticsUtil.recordUserBehavior("Finish_hint_ad_play");
						}, this);
					}
					DialogUtil.ShowDialog("FailureDialog");
				}
			}
		}, this);
		// Logged right away, not after the 0.6 s delay.
		AnalyticHelper.LogFail(wrongCount, watchHintAdCount, chapter, level, levelInfo.Id, gameSession.Answers);
	}

	/// <summary>
	/// True means a heart was spent, which leads to the failure dialog; false revives the level.
	/// </summary>
	public void OnReliveTimerDialogResume(bool isConsumeHeart)
	{
		if (isConsumeHeart)
		{
			DialogUtil.ShowDialog("FailureDialog");
		}
		else
		{
			OnRelive();
		}
	}

	/// <summary>
	/// Ends play and schedules the ad and the result. For example, if a clue was collected 1.0 s
	/// before the win, delay is 2.2 + (2.8 − 1.0) = 4.0 s and the ad check runs at 2.5 s. If the
	/// collection was 5 s earlier, the delay stays 2.2 s and the ad runs at 0.7 s.
	/// </summary>
	public void OnWin()
	{
		gameState = GameState.GameOver;
		gameArea.BlockClick(true);
		bottomBar.OnWin();
		gameArea.HideHint();

		float delay = 2.2f;
		float timeSinceCollect = Time.realtimeSinceStartup - collectClueTime;
		if (timeSinceCollect < TIME_DELAY_AFTER_COLLECT_CLUE)
		{
			delay += TIME_DELAY_AFTER_COLLECT_CLUE - timeSinceCollect;
		}

		float delayToShowAd = delay - 1.5f;

		// Read before LevelManager.Instance.Win() is called, so the scheduled ad check and the
		// analytics below use the value from before that call.
		int displayLevel = LevelManager.Instance.GetDisplayLevel();
		Timer.Schedule(delayToShowAd, () =>
		{
			ShowInterstitialAdOrHintAd(displayLevel);
		}, this);

		// Level is 1-based, so the chapter ends when level equals the number of levels in
		// LevelList.
		bool isChapterEnd = chapterInfo.LevelList.Length == level;
		Timer.Schedule(delay, () =>
		{
			SoundManager.WinSound();
			if (!isChapterEnd)
			{
				DialogUtil.ShowDialogWithContext("WinDialog", new WinDialogContext(chapter, level,
					floatVideoAd, inHouseAdLargeImg, isVideoAdCheat, isChapterEnd
				));
			}
			else
			{
				ShowEndingOrChoiceAnswer(isChapterEnd);
			}
		}, this);

		LevelManager.Instance.Win();
		int watchVideoCount = watchHintAdCount;
		// When a video was owed, the report counts one video even if it has not played yet.
		if (showVideoAdAfterWin)
		{
			watchVideoCount = 1;
		}
		// Payload shape is wrong@videos@elapsed; for example 3 wrong taps, 1 video and 45 s give
		// "3@1@45".
		string relPayloadStr = string.Format("{0}@{1}@{2}", wrongCount, watchVideoCount.ToString(), bottomBar.GetElapsedTime());
		// Both numbers are zero-padded to three digits: display level 12 and id 34 give
		// "L012_034".
		PlatformUtils.ReportRealTimeEvent("level_finish", string.Format("L{0:000}_{1:000}", displayLevel, levelInfo.Id), relPayloadStr);
        SimpleJSON.JSONObject jsonObject = new SimpleJSON.JSONObject();
		jsonObject.Add("wrong_count", wrongCount);
		jsonObject.Add("watch_video_count", watchVideoCount);
		jsonObject.Add("total_time_used", bottomBar.GetElapsedTime());
		jsonObject.Add("refer_mode", PlatformUtils.GetReferNewMode());
		jsonObject.Add("refer_key_word", string.IsNullOrEmpty(PlatformUtils.GetReferKeyword()) ? string.Empty : PlatformUtils.GetReferKeyword());
		if (PlatformUtils.IsSecondDay())
		{
			FirebaseAnalyticsUtil.SendEvent("level_finish_2d", jsonObject.ToString());
		}
		FirebaseAnalyticsUtil.SendEvent("level_finish", jsonObject.ToString());

		// Milestone events are stored in CPlayerPrefs once sent, so each fires at most once per
		// install state.
		if (displayLevel == 20 || displayLevel == 35 || displayLevel == 45 || displayLevel == 70)
		{
			var currentRecordLog = CPlayerPrefs.GetRecordLog("level_finish", displayLevel.ToString());
			if (!CPlayerPrefs.IsRecordLog(currentRecordLog))
			{
				FirebaseAnalyticsUtil.SendEvent(currentRecordLog, jsonObject.ToString());
				CPlayerPrefs.SetRecordLog(currentRecordLog);
			}
		}

		// Each milestone level maps to its own fixed event name and is recorded once, like the
		// block above.
		if (displayLevel == 10 || displayLevel == 25 || displayLevel == 35 || displayLevel == 70)
		{
			string currentFBEvent = CPlayerPrefs.GetRecordLog("fb_level_finish", displayLevel.ToString());
			if (!CPlayerPrefs.IsRecordLog(currentFBEvent))
			{
				if (displayLevel == 10)
				{
					PlatformUtils.LogFBEvent("fb_mobile_add_payment_info");
				}
				else if (displayLevel == 25)
				{
					PlatformUtils.LogFBEvent("fb_mobile_rate");
				}
				else if (displayLevel == 35)
				{
					PlatformUtils.LogFBEvent("fb_mobile_level_achieved");
				}
				else if (displayLevel == 70)
				{
					PlatformUtils.LogFBEvent("fb_mobile_spent_credits");
				}

				CPlayerPrefs.SetRecordLog(currentFBEvent);
			}
		}
	}

	/// <summary>
	/// An owed hint video comes first. Otherwise the first-coin interstitial plays only when the
	/// level shows no reward button, the strategy allows it and the ad is ready. Either way, a 1 s
	/// loading overlay comes before the ad.
	/// </summary>
	private void ShowInterstitialAdOrHintAd(int displayLevel)
	{
		if (showVideoAdAfterWin)
		{
			LoadingDialog.StartLoading();
			Timer.Schedule(1f, ()=> {
				LoadingDialog.EndLoading();
				ShowHintAd();
			}, this);

			PlatformUtils.ReportEvent("hint_on_win", "show", string.Empty);
			PlatformUtils.LogFBEvent("fb_mobile_achievement_unlocked");
			FirebaseAnalyticsUtil.recordUserBehavior("Finish_hint_ad_play");
		}
		else if (!GiftManager.Instance.IsShowRewardButton(displayLevel) &&
				 UserStrategy.ShouldShowInterstialAd(displayLevel) &&
				 AppInterstialAd.IsAdLoadedWhenShow(AppInterstialAd.ENUM_INTERSTIAL_ID.FirstCoinAd))
		{

			LoadingDialog.StartLoading();
			Timer.Schedule(1f, () =>
			{
				LoadingDialog.EndLoading();
				AppInterstialAd.ShowAd(AppInterstialAd.ENUM_INTERSTIAL_ID.FirstCoinAd);

				CPlayerPrefs.RecordInterstialShowTime();

				UserStrategy.retryCountForAd = 0;				
				AppInterstialAd.LoadAd(AppInterstialAd.ENUM_INTERSTIAL_ID.FirstCoinAd);
			}, this);
			FirebaseAnalyticsUtil.recordUserBehavior("Finish_interstitial_ad_show");
		}

		// Every tenth display level resets the retry counter, whether or not an ad was shown.
		if (displayLevel % 10 == 0)
		{
			UserStrategy.retryCountForAd = 0;
		}
	}

	/// <summary>
	/// Hides any current hint and asks gameArea for the next one. A null result means there is
	/// nothing to show, so no flying hint is started and null is returned.
	/// </summary>
	private AnswerPosition ShowHint()
	{
		isHintOnGoing = true;
		gameArea.HideHint();
		AnswerPosition position = gameArea.ShowHint();
		if (position != null)
		{
			FloatHint.Show(canvas, hintButton.transform.position, position,
				() => { isHintOnGoing = false; }
			);
		}
		return position;
	}

	/// <summary>
	/// A synopsis plays only the first time its level id comes up in this process, only if its
	/// resource exists, and only if the id is in NORMAL_SYNOPSIS or the refer keyword is set
	/// outside refer-new mode. The case file then waits 5.35 s instead of 0.65 s.
	/// </summary>
	void ShowSynopsis()
	{
		bool show = false;
		if (!HasPlayedSynopsis())
		{
			// Id 7 gives "Synopses/Synopsis_007".
			string fileUrl = string.Format("Synopses/Synopsis_{0:000}", levelInfo.Id);
			GameObject tSynopsis = Resources.Load<GameObject>(fileUrl);
			if (tSynopsis)
			{
				if (Enumerable.Contains(NORMAL_SYNOPSIS, levelInfo.Id))
				{
					show = true;
					Instantiate(tSynopsis);
					MarkSynopsisPlayed();
				}
				else if (!string.IsNullOrEmpty(AppStartBridge.Instance.ReferKeyword) && !UserStrategy.IsReferNewMode())
				{
					show = true;
					Instantiate(tSynopsis);
					MarkSynopsisPlayed();
				}
			}
		}

		if (!show)
		{
			ShowCaseFile(0.65f);
		}
		else
		{
			ShowCaseFile(5.35f);
		}
	}

	private bool HasPlayedSynopsis()
	{
		return synopsisPlayedLevel != null && synopsisPlayedLevel.Contains(levelInfo.Id);
	}

	private void MarkSynopsisPlayed()
	{
		if (synopsisPlayedLevel == null)
		{
			synopsisPlayedLevel = new HashSet<int>();
		}
		synopsisPlayedLevel.Add(levelInfo.Id);
	}

	private void ShowCaseFile(float delay)
	{
		// Only the first level of a chapter opens the case file, and it pauses the timer first.
		if (level == 1)
		{
			bottomBar.Pause();
			CaseInfoDialog.Show(chapter, true, delay, inHouseAdLargeImg, false, false);
		}
	}

	/// <summary>
	/// Does nothing for a null position. The click counter stops at 10, so hint_click_10 is sent
	/// once.
	/// </summary>
	private void LogHint(AnswerPosition answerPosition, bool isShowAdOnEnd)
	{
		if (answerPosition != null)
		{
			PlatformUtils.ReportRealTimeEvent("hint_click", 
				string.Format("L{0:000}_{1:000}", chapter, level),
				string.Format("{0}_{1}", answerPosition.Order.ToString(), isShowAdOnEnd ? "1" : "0"));

			if (CPlayerPrefs.GetHintClickTimes() < 10)
			{
				CPlayerPrefs.RecordHintClickTimes();
			}

			if (!CPlayerPrefs.IsRecordLog("hint_click_10") && CPlayerPrefs.GetHintClickTimes() >= 10)
			{
				FirebaseAnalyticsUtil.SendEvent("hint_click_10", null);
				CPlayerPrefs.SetRecordLog("hint_click_10");
			}
		}
	}

	/// <summary>
	/// Chapter-end flow. A choice dialog appears if the refer-keyword condition holds and its
	/// resource loads. Otherwise an ending prefab plays and opens the win dialog when its
	/// StoryEnding completes. If the prefab or that component is missing, the case info dialog
	/// opens instead.
	/// </summary>
	private void ShowEndingOrChoiceAnswer(bool isChapterEnd)
	{
		if (!string.IsNullOrEmpty(AppStartBridge.Instance.ReferKeyword) && !UserStrategy.IsReferNewMode())
		{
			string choiceFile = string.Format("ChoiceAnswers/{0}", chapterInfo.EndChoice);
			GameObject tChoiceAnswer = Resources.Load(choiceFile) as GameObject;
			if (tChoiceAnswer != null) 
			{
				DialogUtil.ShowDialogWithContext("ChoiceAnswerDialog", new ChoiceAnswerDialogContext(chapter, level,
					floatVideoAd, inHouseAdLargeImg, isVideoAdCheat, isChapterEnd, tChoiceAnswer
				));
				return;
			}
		}

		// Id 7 gives "End/End007".
		string fileUrl = string.Format("End/End{0:000}", levelInfo.Id);
		GameObject tEnding = Resources.Load<GameObject>(fileUrl);
		if (tEnding)
		{
			GameObject storyEnding = Instantiate(tEnding);
			StoryEnding storyEndingInstance = storyEnding.GetComponent<StoryEnding>();
			if (storyEndingInstance)
			{
				storyEndingInstance.Completion = () =>
				{
					DialogUtil.ShowDialogWithContext("WinDialog", new WinDialogContext(chapter, level,
						floatVideoAd, inHouseAdLargeImg, isVideoAdCheat, isChapterEnd
					));
				};
			}
			else
			{
				CaseInfoDialog.Show(chapter, false, 0, inHouseAdLargeImg, isVideoAdCheat, isChapterEnd);
			}
		}
		else
		{
			CaseInfoDialog.Show(chapter, false, 0, inHouseAdLargeImg, isVideoAdCheat, isChapterEnd);
		}
	}

	private void OnVideoLoaded(AppEvent evt)
	{
	}

	/// <summary>
	/// Marks the reward for OnVideoClosed and counts watched hint videos for the fail and win
	/// analytics.
	/// </summary>
	private void OnVideoReward(AppEvent<string> evt)
	{
		isRewarded = true;
		watchHintAdCount++;

		if (showVideoAdAfterWin)
		{
			PlatformUtils.ReportEvent("hint_on_win", "reward", string.Empty);
		}
	}

	private void OnVideoClosed(AppEvent evt)
	{
		// With a reward, the flag is consumed, the timer is updated for the time spent in the
		// video, and the hint is shown.
		if (isRewarded)
		{
			isRewarded = false;
			bottomBar.UpdateTimeAfterVideoClose();
			AnswerPosition answerPosition = ShowHint();
			LogHint(answerPosition, false);
		} else
		{
			// An owed video closed early is reported as interrupted and marks the level as
			// skipped-ad unless hearts are infinite.
			if (showVideoAdAfterWin)
			{
				PlatformUtils.ReportEvent("hint_on_win", "interrupt", string.Empty);

				if (!WalletManager.Instance.IsHeartsInfinite())
				{
					isVideoAdCheat = true;
				}
			}
		}
	}

	/// <summary>
	/// Counts down by frame time. Once the value reaches 0 or below, PlayAnim is called every frame
	/// until a reset.
	/// </summary>
	void TimingForHintButtonAnim()
	{
		if (waitToShowHintBtnAnim > 0)
		{
			waitToShowHintBtnAnim -= Time.deltaTime;
		} else
		{
			hintButton.PlayAnim();
		}
	}

	void ResetTimingForHintButtonAnim()
	{
		waitToShowHintBtnAnim = TIME_WAIT_SHOW_HINT_BTN_ANIM;
	}

	private void OnAddTimeVideoRewarded(float extraTime)
	{
		// gameState is set to Ready first because OnResume returns early on GameOver, which OnFail
		// sets on timeout. Without it, the timer would stay stopped after extra time is granted.
		bottomBar.PlayAddTimeAnim(true, extraTime);

		gameState = GameState.Ready;
		OnResume();
	}

	// 本关可以使用 interstitial 的情况下 就不 preload 视频了
	private void PreLoadFloatVideoAds()
	{
		// floatVideoAd stays null when it is not created here, and is passed on to the win dialogs
		// as it is.
		var displayLevel = LevelManager.Instance.GetDisplayLevel();
		if (!UserStrategy.ShouldShowInterstialAd(displayLevel) || !AppInterstialAd.IsAdLoadedWhenShow(AppInterstialAd.ENUM_INTERSTIAL_ID.FirstCoinAd))
		{
			GameObject toShowVideoAd = FloatVideoAd.createObject(gameObject);
			if (toShowVideoAd)
			{
				floatVideoAd = toShowVideoAd.GetComponent<FloatVideoAd>();
			}
		}
	}

	// 通关后大图广告，开启 inhouse 广告时做 preload
	private void PreLoadInHouseAdsInFinal()
	{
		// inHouseAdLargeImg stays null unless the strategy enables the in-house ad, and the
		// dialogs receive it either way.
		if (UserStrategy.IsShowInHouseAdInFinal())
		{
			inHouseAdLargeImg = new InHouseAdLargeImg();
			inHouseAdLargeImg.preload();
		}
	}

	
	/// <summary>
	/// Coin-hint mode only. The game pauses, and 1 s later the guide dialog opens with its close
	/// wired to OnResume. The guide's end time is recorded, and the float-guide event, which Start
	/// subscribes to in this same mode, is dispatched.
	/// </summary>
	private void TryShowIapGuide()
	{
		if (!UserStrategy.ShouldHintCostCoin())
		{
			return;
		}
		
		if (TestHelper.ShouldShowIAPGuide(false))
		{
			OnPause();
			Timer.Schedule(1f, () =>
			{
				PayableUnit payableUnit = TestHelper.GetIAPGuidePayableUnit();
				IapStrategy.RecordIAPGuideEndTime(payableUnit.LimitTime);
				IapGuideDialogContext context = new IapGuideDialogContext("game", payableUnit, () => { OnResume(); });
				DialogUtil.ShowDialogWithContext("IapGuideDialog", context);
				RegEventDispatcher.DispatchEventWith("show_float_iap_guide", payableUnit.Off);
			}, this);
		}
		else if (level != 1)
		{
			// On a chapter's first level the case file keeps the timer paused until it closes.
			OnResume();
		}
	}

	/// <summary>
	/// The event's value is not used; the handler only shows the special-offer entry and logs it.
	/// </summary>
	private void ShowFloatIAPGuide(AppEvent<int> evt)
	{
		if (specialOfferEntry == null)
		{
			return;
		}
		specialOfferEntry.gameObject.SetActive(true);
		FirebaseAnalyticsUtil.recordUserBehavior("iap_float_btn_show");
		IapEvent.LogFloatShow();
	}

	private void HideFloatIAPGuide(AppEvent evt)
	{
		if (specialOfferEntry == null)
		{
			return;
		}
		specialOfferEntry.gameObject.SetActive(false);
	}
}
