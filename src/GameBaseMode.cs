using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Utils;

/// <summary>
/// Plays a hidden level of any game type: the level's picture tells its story for StoryDuration
/// seconds, then the question and its options show while the level time counts down. Option N
/// (object "OptionN") is Options[N - 1]; option number Answer wins.
/// </summary>
public class GameBaseMode : MonoBehaviour
{
	public RectTransform pictureContainer;
	public Text questionText;
	public RectTransform optionContainer;
	public Button optionPrefab;
	public Text timeText;
	public Button tipButton;
	public Text tipText;

	private LevelArea picture;
	private Button[] optionButtons = new Button[0];
	private bool isBlocked;
	private bool isPlaying;
	private int timeLeft;

	public NewModeGameSession GameSession { get; set; }

	/// <summary>
	/// The level is ready once its picture is in place; the controller answers the start event
	/// with StartGame.
	/// </summary>
	void Start()
	{
		questionText.gameObject.SetActive(false);
		optionContainer.gameObject.SetActive(false);
		tipButton.gameObject.SetActive(false);
		tipText.gameObject.SetActive(false);
		tipButton.onClick.AddListener(ShowHint);

		picture = Instantiate(GameSession.RawLevel.PicturePrefab, pictureContainer);
		GameEvents.GameStartEvent.Invoke();
	}

	public void StartGame()
	{
		StartCoroutine(Play());
	}

	/// <summary>
	/// Waits in scaled time, so a pause (timeScale 0) holds both the story and the countdown.
	/// </summary>
	private IEnumerator Play()
	{
		var levelInfo = GameSession.RawLevel.LevelInfo;
		yield return new WaitForSeconds(levelInfo.StoryDuration);
		foreach (var piece in picture.GetComponentsInChildren<Destroyable>())
		{
			piece.End();
		}
		ShowQuestion(levelInfo);

		isPlaying = true;
		timeLeft = ConfigController.GetLevelTime();
		UpdateTime();
		while (isPlaying)
		{
			yield return new WaitForSeconds(1);
			if (isPlaying)
			{
				timeLeft--;
				UpdateTime();
			}
		}
	}

	private void ShowQuestion(NewModeLevelInfo levelInfo)
	{
		questionText.text = levelInfo.Question;
		questionText.gameObject.SetActive(true);

		optionButtons = new Button[levelInfo.Options.Length];
		for (int i = 0; i < optionButtons.Length; i++)
		{
			int number = i + 1;
			var button = Instantiate(optionPrefab, optionContainer);
			button.name = "Option" + number;
			button.GetComponentInChildren<Text>().text = levelInfo.Options[i];
			button.interactable = !isBlocked;
			button.onClick.AddListener(() => OnOptionClicked(number));
			optionButtons[i] = button;
		}
		optionContainer.gameObject.SetActive(true);
		tipButton.gameObject.SetActive(!string.IsNullOrEmpty(levelInfo.Tip));
	}

	/// <summary>
	/// A wrong option costs the penalty time, as a wrong tap does in the classic level.
	/// </summary>
	private void OnOptionClicked(int number)
	{
		if (!isPlaying)
		{
			return;
		}
		if (number == GameSession.RawLevel.LevelInfo.Answer)
		{
			isPlaying = false;
			GameEvents.GameWinEvent.Invoke();
		}
		else
		{
			GameEvents.ClickWrongEvent.Invoke();
			timeLeft -= ConfigController.GetPunishTime();
			UpdateTime();
		}
	}

	/// <summary>
	/// Reports the seconds left; at zero the level fails.
	/// </summary>
	private void UpdateTime()
	{
		if (timeLeft < 0)
		{
			timeLeft = 0;
		}
		timeText.text = TimeUtil.TimeFormatInMinSec(timeLeft);
		GameEvents.GameCountDownEvent.Invoke(timeLeft);
		if (timeLeft == 0)
		{
			isPlaying = false;
			GameEvents.GameFailEvent.Invoke();
		}
	}

	private void ShowHint()
	{
		tipText.text = GameSession.RawLevel.LevelInfo.Tip;
		tipText.gameObject.SetActive(true);
	}

	public void HideHint()
	{
		tipText.gameObject.SetActive(false);
	}

	public void BlockClick(bool isBlock)
	{
		isBlocked = isBlock;
		foreach (var button in optionButtons)
		{
			button.interactable = !isBlock;
		}
		tipButton.interactable = !isBlock;
	}
}
