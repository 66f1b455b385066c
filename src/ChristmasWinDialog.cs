/*
 * Win dialog for Christmas levels. Its context carries the chapter, the level and a first-pass
 * flag. Show fits the panel to near-4:3 screens and then runs the base slide-in. Next loads
 * whatever level the Christmas level manager points at when it is clicked.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChristmasWinDialogContext : DialogContext {
    public ChristmasWinDialogContext(int chapter, int level, bool isFirstPass): base() {
		Chapter = chapter;
		Level = level;
        IsFirstPass = isFirstPass;
	}

    public int Chapter {
        get;
        private set;
    }

	public int Level {
		get;
		private set;
	}
    
    /// <summary>
    /// The only context property with a public setter, so it can be changed after the context is
    /// built.
    /// </summary>
    public bool IsFirstPass {
        get;
        set;
    }
}

public class ChristmasWinDialog: Dialog<ChristmasWinDialogContext> {
    public CanvasGroup rewardGroup;

    public Image btn1;
    public Image btn2;

    private bool isRewarded = false;
	private bool isClickVideoBtn = false;

    public RawImage character;
    public Image[] clues;
    public GameObject imagePrefab;
    public GameObject imageCollectedPrefab;
    public GameObject coinContainer;
    public GameObject spinContainer;

    [SerializeField]
    private GameObject flashShadow;

    [Header("Float Video ad")]
    [SerializeField]
    public GameObject[] floatVideoAdPositions;

	public Text titleText;


    public override void Show() {
        // On screens near 4:3 (width/height within 0.1 of 0.75), the panel is raised to y=180 and
        // scaled to 90% so it fits; this comes before base.Show, whose slide ends where the panel
        // stands.
        if (Mathf.Abs(((float)Screen.width / Screen.height) - 3.0f / 4) < 0.1) {
            panel.GetComponent<RectTransform>().anchoredPosition = new Vector2(panel.GetComponent<RectTransform>().anchoredPosition.x, 180);
            panel.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
        }
        base.Show();
    }

    /// <summary>
    /// Chapter and level are read from ChristmasLevelManager at click time, not from dialogContext.
    /// </summary>
    public void OnNextClick() {
        SoundManager.ClickSound();
        SceneNavigator.GotoChristmasLevel(ChristmasLevelManager.Instance.CurrentChapter, ChristmasLevelManager.Instance.CurrentLevel);
    }
}
