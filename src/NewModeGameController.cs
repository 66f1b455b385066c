/*
 * Runs one new-mode level scene. Start reads the level time and penalty time from config and
 * starts music unless muted. It then loads the current level's info and session from LevelManager,
 * spawns the matching game-mode prefab into the game area, and subscribes to game events. Wrong
 * taps vibrate and may show a penalty popup, and the countdown drives a warning flash and sound. A
 * win or a fail blocks clicks and opens NewModeResultDialog. Pausing and resuming set
 * Time.timeScale together with BlockClick, and gameState moves between Ready, Pause and GameOver.
 */
using DG.Tweening;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Inspector pairing of a game type with the mode prefab to spawn for it.
/// </summary>
[System.Serializable]
public class GameModePair
{
	public LevelGameType GameType;
	public GameBaseMode GamePrefab;
}

public class NewModeGameController : MonoBehaviour
{
	public Canvas canvas;
	public RectTransform gameAreaTransform;
	public Text levelIdText;
	public HintButton hintButton;
	public RewardedVideoButton videoButton;
	public Text hintCoinText;
	public GameObject hintTipPrefab;

	public GameObject reduceTimerPrefab;
	/// <summary>
	/// Seconds-left threshold at or below which PlayWarningSound may play the countdown sound.
	/// </summary>
	private const float TIME_LEFT_TO_WARNING_SOUND = 5f;
	private const float TIME_DELAY_AFTER_COLLECT_CLUE = 2.8f;
	private const float TIME_WAIT_SHOW_HINT_BTN_ANIM = 10f;
	private float waitToShowHintBtnAnim = TIME_WAIT_SHOW_HINT_BTN_ANIM;
	/// <summary>
	/// Set from ConfigController in Start; with a positive total and a zero punish time, the popup
	/// cap in OnWrongEvent is infinite and every wrong tap shows the popup.
	/// </summary>
	private float TIME_TOTAL;
	private float TIME_DECREASE_ON_WRONG;
	public Image warningBg;
	/// <summary>
	/// Created by PlayWarningAnimation and killed by StopWarningAnimation.
	/// </summary>
	private Sequence warningBySequence;

	/// <summary>
	/// Flipped on every PlayWarningSound call, so the sound plays on alternate calls.
	/// </summary>
	private bool isSoundWarning = false;
	/// <summary>
	/// Set once the looping warning starts, so UpdateCountDown never starts a second sequence.
	/// </summary>
	private bool isShowWarning = false;

	public GameModePair[] gameModePrefabs;
	private GameBaseMode gameMode;
	private NewModeGameSession gameSession;

	/// <summary>
	/// Becomes GameOver on win or fail; OnFail checks it so that only one result dialog opens.
	/// </summary>
	private GameState gameState;
	private int wrongCount;

	private int watchHintAdCount;
	private bool isHintOnGoing;
	private NewModeChapterInfo chapterInfo;
	private NewModeLevelInfo levelInfo;

	private int chapter;
	private int level;

	private float collectClueTime;

	private bool isHintCoinConsumed;
	private bool shouldPlayHintVideoOnEnd;
	private bool timeOutHasShown;

	public WinAnimPanel winAnimPrefab;

	void Start()
	{
		TIME_TOTAL = ConfigController.GetLevelTime();
		TIME_DECREASE_ON_WRONG = ConfigController.GetPunishTime();

		if (!CPlayerPrefs.GetBool("is_quiet_music", false))
		{
			SoundManager.PlayLevelMusic();
		}

		// gameState keeps its default value until the page transition finishes.
		Timer.Schedule(TransitionHelper.PageTransitionDuration, () =>
		{
			gameState = GameState.Ready;
		}, this);

		level = LevelManager.Instance.NewModeCurrentLevel;

		levelInfo = LevelManager.Instance.GetNewModeLevelInfo(level);
		gameSession = LevelManager.Instance.CreateNewModeSession(levelInfo);

		// Must run after gameSession is created, because the spawned mode receives that session.
		GenerateGameArea(levelInfo);

		// Every listener added here is removed in OnDestroy; keep both lists matched so a
		// destroyed controller is not called back.
		GameEvents.GameWinEvent.AddListener(OnWin);
		GameEvents.GameStartEvent.AddListener(OnGameStart);
		GameEvents.GameFailEvent.AddListener(OnFail);
		GameEvents.GameResumeEvent.AddListener(OnResume);

		GameEvents.ClickMatchedEvent.AddListener(OnMatchedEvent);
		GameEvents.ClickWrongEvent.AddListener(OnWrongEvent);
		GameEvents.ClickMatchedPositionEvent.AddListener(OnMatchedPositionEvent);

		GameEvents.ReliveTimerDialogResume.AddListener(OnReliveTimerDialogResume);
		GameEvents.GameCountDownEvent.AddListener(UpdateCountDown);
	}

	private void GenerateGameArea(NewModeLevelInfo levelInfo)
	{
		// First throws InvalidOperationException when no pair has the level's game type; the first
		// matching pair wins.
		var prefab = gameModePrefabs.First(x => x.GameType == levelInfo.GameType).GamePrefab;
		gameMode = Instantiate(prefab, gameAreaTransform);
		gameMode.GameSession = gameSession;
	}

	void OnDestroy()
	{
		GameEvents.GameWinEvent.RemoveListener(OnWin);
		GameEvents.GameStartEvent.RemoveListener(OnGameStart);
		GameEvents.GameFailEvent.RemoveListener(OnFail);
		GameEvents.GameResumeEvent.RemoveListener(OnResume);

		GameEvents.ClickMatchedEvent.RemoveListener(OnMatchedEvent);
		GameEvents.ClickWrongEvent.RemoveListener(OnWrongEvent);
		GameEvents.ClickMatchedPositionEvent.RemoveListener(OnMatchedPositionEvent);

		GameEvents.ReliveTimerDialogResume.RemoveListener(OnReliveTimerDialogResume);
		GameEvents.GameCountDownEvent.RemoveListener(UpdateCountDown);
	}

	private void OnMatchedEvent(int answerOrder)
	{
	}

	protected void OnMatchedPositionEvent(AnswerPosition answerPosition)
	{
		if (answerPosition == null)
			return;
	}

	private void OnWrongEvent()
	{
		// The penalty popup appears only while total penalties fit in the level time; with 60s
		// total and 5s per wrong tap, at most 12 popups.
		if (wrongCount < TIME_TOTAL / TIME_DECREASE_ON_WRONG)
		{
			Instantiate(reduceTimerPrefab, canvas.transform);
		}
		Vibrate();
		// Incremented after the check, so the first wrong tap compares 0 against the cap.
		wrongCount++;
	}

	private void Vibrate()
	{
		#region Unity Vibrate
		Handheld.Vibrate();
		#endregion
	}

	/// <summary>
	/// Opens the pause dialog with ConsumesHeartIfQuit set to false, then freezes the game.
	/// </summary>
	public void OnPauseClick()
	{
		DialogUtil.ShowDialogWithContext("PauseDialog", new PauseDialogContext()
		{
			ConsumesHeartIfQuit = false
		});
		OnPause();
	}

	public void OnPause()
	{
		gameState = GameState.Pause;
		// A timeScale of 0 stops Time.deltaTime and scaled tweens; OnResume restores it to 1.
		Time.timeScale = 0;
		gameMode.BlockClick(true);
	}

	public void OnResume()
	{
		gameState = GameState.Ready;
		Time.timeScale = 1;
		gameMode.BlockClick(false);
	}

	/// <summary>
	/// Unlike OnResume, this leaves Time.timeScale unchanged.
	/// </summary>
	public void OnRelive()
	{
		gameState = GameState.Ready;
		gameMode.BlockClick(false);
	}

	/// <summary>
	/// One cycle fades to 0.65 alpha in 0.6s, holds 0.4s, fades to 0 in 0.6s and holds 0.4s, for 2s
	/// in total; isLoop repeats it endlessly.
	/// </summary>
	public void PlayWarningAnimation(bool isLoop)
	{
		warningBg.gameObject.SetActive(true);
		UnityUtil.SetAlpha(warningBg, 0);
		warningBySequence = DOTween.Sequence();
		warningBySequence
			.Append(warningBg.DOFade(0.65f, 0.6f).SetEase(Ease.OutCubic))
			.AppendInterval(0.4f)
			.Append(warningBg.DOFade(0f, 0.6f).SetEase(Ease.OutCubic))
			.AppendInterval(0.4f);
		if (isLoop)
		{
			warningBySequence.SetLoops(-1);
		}
	}

	public void StopWarningAnimation()
	{
		warningBg.gameObject.SetActive(false);
		warningBySequence.Kill();
	}

	/// <summary>
	/// Example, with the flag false when leftTime is 5: the sound plays at 5, stays silent at 4 and
	/// plays at 3.
	/// </summary>
	public void PlayWarningSound(int timeLeft)
	{
		if (timeLeft <= TIME_LEFT_TO_WARNING_SOUND && timeLeft >= 0 && !isSoundWarning)
		{
			SoundManager.CountDownSound();
		}

		isSoundWarning = !isSoundWarning;
	}

	public void OnTimeout()
	{
		OnFail();
	}

	public void OnFail()
	{
		// The warning stops even when the game is already over.
		StopWarningAnimation();
		if (gameState != GameState.GameOver)
		{
			gameState = GameState.GameOver;
			gameMode.BlockClick(true);
			gameMode.HideHint();

			DialogUtil.ShowDialogWithContext("NewModeResultDialog", new NewModeResultDialogContext(level, levelInfo, false, Reg.isNewModePlayFirstFail));
		}
	}

	public void OnReliveTimerDialogResume(bool isConsumeHeart)
	{
		if (isConsumeHeart)
		{
		}
		else
		{
			OnRelive();
		}
	}

	public void OnGameStart()
	{
		gameMode.StartGame();
	}

	/// <summary>
	/// Slides the win panel to y -20 over 0.2s; after 2.5s it slides it to y -855 over 0.4s and
	/// destroys it.
	/// </summary>
	public void StartPlayWinAnim()
	{
		WinAnimPanel winPanel = Instantiate(winAnimPrefab, canvas.transform);
		winPanel.proivt.DOAnchorPosY(-20, 0.2f, false);
		Timer.Schedule(2.5f, () =>
		{
			winPanel.proivt.DOAnchorPosY(-855, 0.4f, false).OnComplete(()=> {
				  Destroy(winPanel.gameObject);
		  });
		}, this);
	}

	public void OnWin()
	{
		Debug.Log("OnWin");
		StopWarningAnimation();

		gameState = GameState.GameOver;
		gameMode.BlockClick(true);

		StartPlayWinAnim();

		// The result dialog opens 1.5s after the win, while the win panel is still on screen.
		float delayTime = 1.5f;
		Timer.Schedule(delayTime, () =>
		{
			SoundManager.WinSound();
			DialogUtil.ShowDialogWithContext("NewModeResultDialog", new NewModeResultDialogContext(level, levelInfo, true, Reg.isNewModePlayFirstFail));
		}, this);
	}

	/// <summary>
	/// Example: chapter 2, level 15, answer order 3, with coins used, reports "L002_015" and "3_1".
	/// </summary>
	private void LogHint(NewModeAnswerPosition answerPosition, bool isConsumedCoins)
	{
		if (answerPosition != null)
		{
			PlatformUtils.ReportEvent("hint_click", string.Format("L{0:000}_{1:000}", chapter, level),
			   string.Format("{0}_{1}", answerPosition.Order.ToString(), isConsumedCoins ? "1" : "0"));
		}
	}

	/// <summary>
	/// The first time leftTime is 5 or less, the looping flash starts; the sound check runs on
	/// every tick.
	/// </summary>
	private void UpdateCountDown(int leftTime)
	{
		if (!isShowWarning && leftTime <= 5)
		{
			PlayWarningAnimation(true);
			isShowWarning = true; ;
		}
		PlayWarningSound(leftTime);
	}

	/// <summary>
	/// Marks that a hint video should play at the end and shows the hint tip.
	/// </summary>
	private void SetPlayHintVideoOnEnd()
	{
		shouldPlayHintVideoOnEnd = true;
		Instantiate(hintTipPrefab, canvas.transform);
	}

	protected void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnBackPressed();
		}
	}

	/// <summary>
	/// Escape first closes the top dialog; only when no dialog closed does it fall through to
	/// HandleBackEvent.
	/// </summary>
	private void OnBackPressed()
	{
		if (Dialog.TryCloseDialog())
		{
			return;
		}

		if (HandleBackEvent())
		{
			return;
		}
	}

	/// <summary>
	/// Always returns true, so back with no open dialog always pauses.
	/// </summary>
	protected bool HandleBackEvent()
	{
		OnPauseClick();
		return true;
	}

}
