/*
 * Runs the level-loading screen. Start records the real start time, measures the bar and fills the
 * title and subtitle from the current chapter and level. Update then slides the progress strip
 * across the bar in an endless loop. PlayGoneAnim fades and slides the texts off to the right and
 * fades the bar, then calls the callback. It measures shown time from the value Start recorded, so
 * Start must run before it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LevelTransition : MonoBehaviour {
	/// <summary>
	/// With zero here, the remaining time in PlayGoneAnim is never positive, so the fade starts at
	/// once.
	/// </summary>
	public const float MIN_TRANSITION_DURATION = 0.0f;

	public GameObject progressBar;
	public GameObject progress;
	public Text title;
	public Text subTitle;
	public float speed = 500f;

	float progressBarWidth;
	float progressWidth;
	RectTransform progressTransform;

	float progressPosX;
	float progressAnimWidth;

	float transitionStartTime;

	void Start () {
		transitionStartTime = Time.realtimeSinceStartup;
		progressBarWidth = progressBar.GetComponent<RectTransform>().sizeDelta.x;
		progressTransform = progress.GetComponent<RectTransform>();
		progressWidth = progressTransform.sizeDelta.x * 3;

		// For a 600-wide bar and a 100-wide strip (tripled to 300), this gives 300 + 150 = 450, so
		// the strip starts fully left of the bar.
		progressAnimWidth = GetProgressAnimWidth();
		progressPosX = -progressAnimWidth;

		var chapterInfo = LevelManager.Instance.GetCurrentChapter();
		if (chapterInfo != null) {
			// The subtitle shows the level's Order, not CurrentLevel itself.
			var levelInfo = LevelManager.Instance.GetLevelInfo(chapterInfo, LevelManager.Instance.CurrentLevel);
			this.title.text = chapterInfo.Title;
			this.subTitle.text = string.Format("Level {0}", levelInfo.Order);
		}

		PlayStartAnim();
	}

	void Update() {
		progressPosX += speed * Time.deltaTime;
		// In the 450 example, the strip runs from -450 to 450 and then jumps back to -450.
		if (progressPosX > progressAnimWidth) {
			progressPosX = -progressAnimWidth;
		}
		progressTransform.anchoredPosition = new Vector2(progressPosX, progressTransform.anchoredPosition.y);
	}

	float GetProgressAnimWidth() {
		return progressBarWidth/2 + progressWidth/2;
	}

	public void PlayStartAnim() {
	}

	public void PlayGoneAnim(System.Action onComplete) {
		// Real time ignores Time.timeScale, so a paused game still counts toward the minimum
		// display time.
		float elapsed = Time.realtimeSinceStartup - transitionStartTime;
		float remaining = MIN_TRANSITION_DURATION - elapsed;
		float duration = 0.5f;
		if (remaining > 0) {
			Timer.Schedule(remaining, () => {
				// The fade-out waits until the screen has been shown for MIN_TRANSITION_DURATION.
				DOTween.Sequence()
					.Append(title.DOFade(0.0f, duration))
					.Join(title.GetComponent<RectTransform>().DOAnchorPosX(1100f, duration/1.5f, false).SetEase(Ease.InOutFlash))
					.Insert(0.1f, subTitle.DOFade(0.0f, duration))
					.Insert(0.1f, subTitle.GetComponent<RectTransform>().DOAnchorPosX(1100f, duration/1.5f, false).SetEase(Ease.InOutFlash))
					.Join(progressBar.DoGroupFade(0, duration))
					.OnComplete(() => {
						if (onComplete != null) {
							onComplete();
						}
					});
			}, this);
		} else {
			DOTween.Sequence()
				.Append(title.DOFade(0.0f, duration))
				.Join(title.GetComponent<RectTransform>().DOAnchorPosX(1100f, duration/1.5f, false).SetEase(Ease.InOutFlash))
				.Insert(0.1f, subTitle.DOFade(0.0f, duration))
				.Insert(0.1f, subTitle.GetComponent<RectTransform>().DOAnchorPosX(1100f, duration/1.5f, false).SetEase(Ease.InOutFlash))
				.Join(progressBar.DoGroupFade(0, duration))
				.OnComplete(() => {
					if (onComplete != null) {
						onComplete();
					}
				});
		}
	}
}
