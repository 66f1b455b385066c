/*
 * Shows one page of level buttons per chapter in a horizontal strip and moves between pages on
 * swipes or the arrow buttons. Start shifts the content to the current chapter, creates every page
 * empty and fills only that one; MoveToNext fills other pages the first time they come into view.
 * The drag callbacks pick a direction from the first drag event and move a page at drag end if the
 * largest delta passed DragMinValue. CurIndex is the 0-based page, while chapterInfos is looked up
 * with CurIndex + 1.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LevelList : BaseController, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    #region 序列化字段
    [SerializeField] private GameObject levelItemBtn;
    [SerializeField] private GameObject levelItem;
    [SerializeField] private GameObject levelNextBtn;
    //容纳关卡项的每个页面的预制体
    [SerializeField] private GameObject levelItemPagePrefab;
    [SerializeField] private Text currentLevelText;
    [SerializeField] private Button btnLeft;
    [SerializeField] private Button btnRight;
    [SerializeField] private Button coinGroupBtn;

    [SerializeField] private Button energyGroupBtn;
    #endregion

    private ScrollRect scroll;
    
    /// <summary>
    /// 关卡每个页面x轴的长度
    /// </summary>
    public float SingleItemWidth;
    ///表示当前关卡所有页面的总容器
    public RectTransform content;
    /// <summary>
    /// A drag moves a page only if its largest single-event delta on either axis exceeds this
    /// value.
    /// </summary>
    public float DragMinValue = 5f;

    public enum MoveDirection
    {
        None,
        Left,
        Right,
        Up,
        Down
    }

    /// <summary>
    /// Set by OnBeginDrag or the arrow buttons and read by MoveToNext; Left shows the next page and
    /// Right the previous one, matching the way the content slides.
    /// </summary>
    private MoveDirection direction;


    /// <summary>
    /// CurIndex is the page shown, 0-based; MaxIndex is pageCount - 1, the last page.
    /// </summary>
    private int CurIndex;
    private int MaxIndex;

    private List<GameObject> levelItemPages = new List<GameObject>();

    /// <summary>
    /// Content position before SetCurIndex shifts it in Start, so it is where page 0 sits and every
    /// page target is measured from it.
    /// </summary>
    private Vector2 originalPos;
    /// <summary>
    /// Largest per-event delta magnitudes of the current drag, reset when it ends.
    /// </summary>
    private float maxDeltaX = 0;
    private float maxDeltaY = 0;
    public bool canMove = true;
    /// <summary>
    /// Called with CurIndex after each move tween completes, including vertical moves that leave
    /// the index unchanged.
    /// </summary>
    public Action<int> OnPageChange;
    private int pageCount;
    private float screenX;
    /// <summary>
    /// True only at an aspect of exactly 0.75, where pages also scroll vertically in steps of 442.
    /// </summary>
    private bool isMoveUpDown;

    private void Start()
    {
        float aspectRatio;
        aspectRatio = (float) Screen.width / (float) Screen.height;
        // An aspect of 0.75 is a 3:4 portrait screen such as 1536 x 2048; there cells become 1080
        // x 600.
        if (aspectRatio == 0.75f)
        {
            isMoveUpDown = true;
            content.GetComponent<GridLayoutGroup>().cellSize = new Vector2(1080, 600);
        }
        // Per-page width used to size the content.
        screenX = 1080;
        scroll = GetComponent<ScrollRect>();
        // Read before SetCurIndex moves the content; for chapter 3, CurIndex is 2 and the content
        // shifts left by 2 x SingleItemWidth.
        originalPos = content.anchoredPosition;
        SetCurIndex(LevelManager.Instance.CurrentChapter - 1);
        // InitLevelPage sets pageCount, which ListPageValueInit reads, so this order is needed.
        InitLevelPage();
        
        ListPageValueInit();

        btnLeft.onClick.AddListener(BtnLeftGo);
        btnRight.onClick.AddListener(BtnRightGo);

        var energyGroup = energyGroupBtn.GetComponent<EnergyGroup>();
        if (energyGroup != null) energyGroup.SetLogTag("List_head_live");

        var coinGroup = coinGroupBtn.GetComponent<CoinGroup>();
        if (coinGroup != null) coinGroup.SetLogTag("List_head_coin");
    }

    /// <summary>
    /// The back event takes the same path as the back button.
    /// </summary>
    protected override bool HandleBackEvent()
    {
        OnBackClick();
        return true;
    }

    /// <summary>
    /// 加载当前章节页面
    /// </summary>
    private void InitLevelPage()
    {
        //根据页面容器长度和章节数量，设置单个页面容器长度
        content.sizeDelta = new Vector2(screenX * LevelManager.Instance.ChapterCount,
            content.anchoredPosition.y);
        // chapterInfos is looked up by 1-based chapter number.
        currentLevelText.text = $"{LevelManager.Instance.chapterInfos[LevelManager.Instance.CurrentChapter].Title}";
        // Page i - 1 of levelItemPages holds chapter i.
        for (var i = 1; i <= LevelManager.Instance.ChapterCount; i++)
        {
            var page = Instantiate(levelItemPagePrefab, content.transform);
            levelItemPages.Add(page);
        }

        pageCount = levelItemPages.Count;
        // Only the starting page is filled here; a page with no children is one not yet filled.
        if (levelItemPages[CurIndex].transform.childCount == 0)
            LoadLevelListNowPage(CurIndex + 1);
    }


    private void ListPageValueInit()
    {
        // With a single chapter the arrows are hidden and horizontal scrolling is turned off.
        if (pageCount == 1)
        {
            btnLeft.gameObject.SetActive(false);
            btnRight.gameObject.SetActive(false);
            scroll.horizontal = false;
        }

        SetMaxIndex(pageCount);
    }

    /// <summary>
    /// 加载当前章节里的关卡项
    /// </summary>
    /// <param name="nowPage">关卡列表中，当前所在的章节</param>
    public void LoadLevelListNowPage(int nowPage)
    {
        // nowPage is 1-based. Every level of an already passed chapter gets a playable button.
        if (nowPage <= LevelManager.Instance.PassedChapter) //小于当前章节前的情况，闯关进度未达到当前章节
        {
            for (int j = 1; j <= LevelManager.Instance.chapterInfos[nowPage].LevelList.Length; j++)
            {
                var levelItemButton = Instantiate(levelItemBtn, levelItemPages[nowPage - 1].transform);
                var item = levelItemButton.GetComponent<LevelItem>();
                item.count.text = $"{j:00}";
                item.chapter = LevelManager.Instance.chapterInfos[nowPage].Id;
            }
        }
        else if (nowPage == LevelManager.Instance.PassedChapter + 1) //等于当前章节
        {
            // In the chapter in progress, levels up to PassedLevel get playable buttons, the next
            // one the next-level button, the rest plain items; with PassedLevel 3 of 8, levels 1
            // to 3 replay, 4 is next, 5 to 8 are plain.
            for (int j = 1; j <= LevelManager.Instance.chapterInfos[nowPage].LevelList.Length; j++)
            {
                if (j <= LevelManager.Instance.PassedLevel) //小于当前章节，闯关进度未达到下个章节当前关卡
                {
                    var levelItemButton = Instantiate(levelItemBtn, levelItemPages[nowPage - 1].transform);
                    var item = levelItemButton.GetComponent<LevelItem>();
                    item.count.text = $"{j:00}";
                    item.chapter = LevelManager.Instance.chapterInfos[nowPage].Id;
                }
                else if (j == LevelManager.Instance.PassedLevel + 1) //等于当前章节当前关卡
                {
                    var levelItemButton = Instantiate(levelNextBtn, levelItemPages[nowPage - 1].transform);
                    var item = levelItemButton.GetComponent<LevelItem>();
                    item.count.text = $"{j:00}";
                    item.chapter = LevelManager.Instance.chapterInfos[nowPage].Id;
                }
                else //大于当前章节当前关卡
                {
                    // Plain items get no number label.
                    var levelItemButton = Instantiate(levelItem, levelItemPages[nowPage - 1].transform);
                    var item = levelItemButton.GetComponent<LevelItem>();
                    item.chapter = LevelManager.Instance.chapterInfos[nowPage].Id;
                }
            }
        }
        else
        {
            // Chapters beyond the one in progress get only plain items.
            for (int j = 1; j <= LevelManager.Instance.chapterInfos[nowPage].LevelList.Length; j++)
            {
                var levelItemButton = Instantiate(levelItem, levelItemPages[nowPage - 1].transform);
                var item = levelItemButton.GetComponent<LevelItem>();
                item.chapter = LevelManager.Instance.chapterInfos[nowPage].Id;
            }
        }
    }

    /// <summary>
    /// Left advances one page and Right goes back one, within 0 to MaxIndex; with width 1080 and
    /// CurIndex 2 the tween targets originalPos.x - 2160.
    /// </summary>
    private void MoveToNext()
    {
        if (direction == MoveDirection.Left)
        {
            // At the last page nothing moves, but the page fill, title and arrows below still
            // refresh.
            if (CurIndex < MaxIndex)
            {
                CurIndex++;
                canMove = false;
                // canMove blocks any new move until the 0.5 s tween completes and re-enables it. The
                // tween ends at the page's own place, counted from where the first page started,
                // wherever a drag left the content.
                content.DOAnchorPosX(originalPos.x - SingleItemWidth * CurIndex, 0.5f).OnComplete(() =>
                {
                    OnPageChange?.Invoke(CurIndex);
                    canMove = true;
                });
            }
        }
        else if (direction == MoveDirection.Right)
        {
            if (CurIndex > 0)
            {
                CurIndex--;
                canMove = false;
                content.DOAnchorPosX(originalPos.x - SingleItemWidth * CurIndex, 0.5f).OnComplete(() =>
                {
                    OnPageChange?.Invoke(CurIndex);
                    canMove = true;
                });
            }
        }
        else if (direction == MoveDirection.Up && isMoveUpDown)
        {
            // Vertical moves apply only when isMoveUpDown. y is clamped to 0 to 442 first; Up then
            // tweens y up by 442 while below 442, e.g. from 0 to 442.
            if (content.anchoredPosition.y < 0)
            {
                content.anchoredPosition = new Vector2(content.anchoredPosition.x, 0);
            }
            else if (content.anchoredPosition.y > 442)
            {
                content.anchoredPosition = new Vector2(content.anchoredPosition.x, 442);
            }

            if (content.anchoredPosition.y >= 0 && content.anchoredPosition.y < 442)
            {
                canMove = false;
                content.DOAnchorPosY(content.anchoredPosition.y + 442, 0.5f).OnComplete(() =>
                {
                    OnPageChange?.Invoke(CurIndex);
                    canMove = true;
                });
            }
        }
        else if (direction == MoveDirection.Down && isMoveUpDown)
        {
            // Down mirrors Up: after clamping, y tweens down by 442 while above 0, e.g. from 442
            // to 0.
            if (content.anchoredPosition.y < 0)
            {
                content.anchoredPosition = new Vector2(content.anchoredPosition.x, 0);
            }
            else if (content.anchoredPosition.y > 442)
            {
                content.anchoredPosition = new Vector2(content.anchoredPosition.x, 442);
            }

            if (content.anchoredPosition.y > 0 && content.anchoredPosition.y <= 442)
            {
                canMove = false;
                content.DOAnchorPosY(content.anchoredPosition.y - 442, 0.5f).OnComplete(() =>
                {
                    OnPageChange?.Invoke(CurIndex);
                    canMove = true;
                });
            }
        }

        // Runs right away, not when the tween ends, so the new page is filled and titled as it
        // starts sliding in; CurIndex + 1 is its chapter number.
        if (levelItemPages[CurIndex].transform.childCount == 0)
            LoadLevelListNowPage(CurIndex + 1);

        currentLevelText.text = $"{LevelManager.Instance.chapterInfos[CurIndex+1].Title}";

        ChangeBtnActive();
    }

    private void SetMaxIndex(int max)
    {
        MaxIndex = max - 1;
    }

    private void SetCurIndex(int index)
    {
        CurIndex = index;
        // Offsets from the current position, so it relies on the content still being at page 0;
        // index 2 with width 1080 subtracts 2160.
        var posX = content.anchoredPosition.x - SingleItemWidth * CurIndex;
        content.anchoredPosition = new Vector3(posX, content.anchoredPosition.y);
        ChangeBtnActive();
    }

    public void ChangeBtnActive()
    {
        // The last-page check runs first; with a single chapter (index 0) both arrows stay hidden.
        if (CurIndex == LevelManager.Instance.ChapterCount - 1)
        {
            btnLeft.gameObject.SetActive(CurIndex > 0);
            btnRight.gameObject.SetActive(false);
        }
        else if (CurIndex == 0)
        {
            btnLeft.gameObject.SetActive(false);
            btnRight.gameObject.SetActive(true);
        }
        else
        {
            btnLeft.gameObject.SetActive(true);
            btnRight.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Tracks the largest per-event delta on each axis, so one fast frame is enough to pass
    /// DragMinValue even if the drag slows before it ends.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        if (Mathf.Abs(eventData.delta.x) > maxDeltaX)
        {
            maxDeltaX = Mathf.Abs(eventData.delta.x);
        }

        if (Mathf.Abs(eventData.delta.y) > maxDeltaY)
        {
            maxDeltaY = Mathf.Abs(eventData.delta.y);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Direction comes from the first event's dominant axis: a delta of (12, -3) gives Right,
        // as x is larger and positive; equal magnitudes give None.
        if (eventData.delta.x > 0 && Mathf.Abs(eventData.delta.x) > Mathf.Abs(eventData.delta.y))
        {
            direction = MoveDirection.Right;
        }
        else if (eventData.delta.x < 0 && Mathf.Abs(eventData.delta.x) > Mathf.Abs(eventData.delta.y))
        {
            direction = MoveDirection.Left;
        }

        else if (eventData.delta.y > 0 && Mathf.Abs(eventData.delta.y) > Mathf.Abs(eventData.delta.x))
        {
            direction = MoveDirection.Up;
        }
        else if (eventData.delta.y < 0 && Mathf.Abs(eventData.delta.y) > Mathf.Abs(eventData.delta.x))
        {
            direction = MoveDirection.Down;
        }
        else
        {
            direction = MoveDirection.None;
        }

        if (Mathf.Abs(eventData.delta.x) > maxDeltaX)
        {
            maxDeltaX = Mathf.Abs(eventData.delta.x);
        }

        if (Mathf.Abs(eventData.delta.y) > maxDeltaY)
        {
            maxDeltaY = Mathf.Abs(eventData.delta.y);
        }

        Debug.Log(eventData.delta.x + "   " + eventData.delta.y + "   " + direction);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (Mathf.Abs(eventData.delta.x) > maxDeltaX)
        {
            maxDeltaX = Mathf.Abs(eventData.delta.x);
        }

        if (Mathf.Abs(eventData.delta.y) > maxDeltaY)
        {
            maxDeltaY = Mathf.Abs(eventData.delta.y);
        }

        // A page moves only if either axis passed DragMinValue and no tween is running; the maxima
        // reset either way.
        if (maxDeltaX > DragMinValue || maxDeltaY > DragMinValue)
        {
            if (canMove)
                MoveToNext();
        }

        maxDeltaX = 0;
        maxDeltaY = 0;
    }

    public void BtnLeftGo()
    {
        // The left arrow shows the previous chapter, which is the Right direction since the
        // content slides right.
        direction = MoveDirection.Right;
        if (canMove)
        {
            MoveToNext();
            //点击展示上一章节
            FirebaseAnalyticsUtil.recordUserBehavior("List_left");
        }
    }

    public void BtnRightGo()
    {
        // The right arrow shows the next chapter, so the content slides left.
        direction = MoveDirection.Left;
        if (canMove)
        {
            MoveToNext();
            //点击展示下一章节
            FirebaseAnalyticsUtil.recordUserBehavior("List_right");
        }
    }
    
    public void OnBackClick()
    {
        SoundManager.ClickSound();
        SceneNavigator.GoHome();
        //点击右上角返回主页按钮
        FirebaseAnalyticsUtil.recordUserBehavior("List_head_back");
    }


    public void SetCurrentLevel(int chapterOrder, int levelOrder)
    {
        // LevelItem calls this before navigating and then reads LevelManager.Instance.CurrentLevel
        // back.
        LevelManager.Instance.SetCurrentLevel(chapterOrder, levelOrder);
    }

    private void OnDestroy()
    {
        // Removes the listeners added in Start.
        btnLeft.onClick.RemoveListener(BtnLeftGo);
        btnRight.onClick.RemoveListener(BtnRightGo);
    }
}
