/*
 * Base for modal dialogs. A static stack shared by every dialog tracks which dialogs are open, and
 * TryCloseDialog uses it for the back button. Show pushes the dialog, fades in the background and
 * slides the panel up from below the screen. Close slides it down, then takes it off the stack,
 * runs the callback and destroys the GameObject. Dialog<T> adds a typed context that is stored
 * before Show.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DialogContext {
    public DialogContext(string from = null) {
        this.From = from;
    }

    public string From {
        get;
        protected set;
    }
}

public class Dialog: MonoBehaviour
{
	[SerializeField]
	public Image background;
	[SerializeField]
	public GameObject panel;
    [SerializeField]
    public bool IsWithAnim = true;

	/// <summary>
	/// Cached slide distance. A value of 0 means it has not been computed yet.
	/// </summary>
	private float moveHeight = 0;

	/// <summary>
	/// Destroyed Unity objects compare equal to null, so entries can turn null and are purged
	/// lazily.
	/// </summary>
	private static Stack<Dialog> dialogs = new Stack<Dialog>();

	/// <summary>
	/// Returns false only when no live dialog remains. The top dialog may consume the back press
	/// through HandleBackEvent and stay open; otherwise it is popped and closed. Either way the
	/// result is true.
	/// </summary>
	public static bool TryCloseDialog()
    {
		while (dialogs.Count > 0 && null == dialogs.Peek())
        {
			dialogs.Pop();
        }

        if (dialogs.Count == 0)
        {
			return false;
        }

        Dialog dialog = dialogs.Peek();
		if (null != dialog)
		{
			if (dialog.HandleBackEvent())
			{
				return true;
			}
			dialogs.Pop();
            dialog.Close();
		}

		return true;
	}

    /// <summary>
    /// A dialog still playing its close animation counts as showing, because it leaves the stack
    /// only when that animation ends.
    /// </summary>
    public static bool HasDialogShowing() {
        if (dialogs == null || dialogs.Count == 0) {
            return false;
        }
        return dialogs.Count > 0;
    }

    /// <summary>
    /// Drops only the references: no dialog is closed or destroyed.
    /// </summary>
    public static void ClearAllDialogs() {
		dialogs.Clear();
    }

    public virtual void Show() {
		Show(null);
    }

	public virtual void Show(System.Action onComplete) {
        Show(onComplete, 0);
	}

    /// <summary>
    /// The dialog is pushed before its animation starts, so a back press during the slide-in
    /// already targets it.
    /// </summary>
    public virtual void Show(System.Action onComplete, float delay) {
		SoundManager.ClickSound();
        Canvas canvas = GetComponent<Canvas>();
		canvas.worldCamera = Camera.main;
		canvas.sortingLayerName = "UI";
		dialogs.Push(this);
		PlayStartAnim(onComplete, delay);
	}

	public virtual void Close()
    {
		Close(null);
	}

	public virtual void Close(System.Action onComplete)
    {
		SoundManager.ClickSound();
        this.PlayCloseAnim(() =>
        {
            // Removes only this dialog, so one opened above it while it closed stays reachable by
            // back. Nothing happens if it was already removed.
            dialogs = new Stack<Dialog>(dialogs.Where(dialog => dialog != this).Reverse());

            if (null != onComplete)
            {
                onComplete.Invoke();
            }
            // Destroy comes after the callback, so the callback still runs while this object is
            // alive.
            Destroy(gameObject);
        });
	 
    }

    protected virtual bool HandleBackEvent() {
		return false;
	}
		
	/// <summary>
	/// The background always starts transparent. With animation on, the panel is moved down by
	/// moveHeight at once and later slid back up by the same amount. With a delay, the move down
	/// happens immediately while the slide waits on a Timer tied to this dialog.
	/// </summary>
	private void PlayStartAnim(System.Action onComplete, float delay)
    {
		UnityUtil.SetAlpha(background, 0.0f);

		if(IsWithAnim == true){
			float height = CalculateMoveHeight();
	        RectTransform rectTransform = panel.GetComponent<RectTransform>();
	        rectTransform.anchoredPosition -= new Vector2(0, height);
    	}

        if (delay <= 0)
        {
            SlideUpPanel(moveHeight, onComplete);
        }
        else
        {
            Timer.Schedule(delay, () =>
            {
                SlideUpPanel(moveHeight, onComplete);
            }, this);
        }
	}

	private void PlayCloseAnim(System.Action onComplete)
    {
		float height = CalculateMoveHeight();
		SlideDownPanel(-height, onComplete);
	}

	/// <summary>
	/// Example: screen height 1920 and panel height 800 give 960 + 400 + 100 = 1460, enough to
	/// start fully off screen. It is computed once per instance.
	/// </summary>
	float CalculateMoveHeight()
    {
		if (moveHeight == 0)
        {
			RectTransform rectTransform = panel.GetComponent<RectTransform>();
			float panelHeight = rectTransform.rect.height;
            float screenHeight = ScreenSize.GetHeight(gameObject.GetComponent<CanvasScaler>());
            moveHeight = screenHeight / 2f + panelHeight / 2f + 100;
		}

		return moveHeight;
	}

	void SlideUpPanel(float moveHeight, System.Action onComplete)
    {
		RectTransform rectTransform = panel.GetComponent<RectTransform>();
		Sequence sequence = DOTween.Sequence();
		// Runs on unscaled time, so the tween still plays while Time.timeScale is 0.
		sequence.SetUpdate(true);
		// The fade takes 0.6 s and the panel rise 0.5 s with an OutBack overshoot, so onComplete
		// fires after 0.6 s.
		sequence.Append(background.DOFade(0.86f, 0.6f));
		if (IsWithAnim)
		{
			sequence.Join(rectTransform.DOAnchorPosY(rectTransform.anchoredPosition.y + moveHeight, 0.5f).SetEase(Ease.OutBack));
		}
		if (null != onComplete)
        {
			sequence.OnComplete(() => { onComplete(); });
		}
	}

	void SlideDownPanel(float moveHeight, System.Action onComplete)
    {
		RectTransform rectTransform = panel.GetComponent<RectTransform>();
		Sequence sequence = DOTween.Sequence();
		sequence.SetUpdate(true);
        sequence.Append(background.DOFade(0.0f, 0.6f));
        if (IsWithAnim)
        {
            // The panel drops in 0.36 s with InBack, but the 0.6 s fade sets when onComplete, and
            // with it Destroy, runs.
            sequence.Join(rectTransform.DOAnchorPosY(rectTransform.anchoredPosition.y + moveHeight, 0.36f).SetEase(Ease.InBack));
        }
        if (null != onComplete)
        {
            sequence.OnComplete(() => { onComplete(); });
        }
	}
}

public class Dialog<T>: Dialog where T: DialogContext {
    protected T dialogContext;

    /// <summary>
    /// The context is set before Show because subclass Show overrides read dialogContext.
    /// </summary>
    public void ShowWithContext(T context) {
        this.SetContext(context);
        this.Show();
    }

    protected void SetContext(T context) {
        this.dialogContext = context;
    }
}
