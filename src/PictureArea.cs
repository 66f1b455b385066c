/*
 * Shows a level picture on a RawImage and turns touches into panning, pinch zoom and taps that are
 * checked against the answer positions. Update routes two-finger input to OnPinchStart and OnPinch
 * and one-finger input to OnDragStart and OnDrag. Pinch results are sent through GameEvents and
 * come back in the Handle* listeners, which set the pivot, scale and anchor and then keep the
 * picture within bounds. A tap is converted to center-relative coordinates and matched against the
 * answers, and a match raises ClickMatchedEvent, whose listener places the mark. SetAnswers must
 * run before any input, because it creates rawImage and the answers array that the other methods
 * read.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.EventSystems;
using DG.Tweening;

public class PictureArea : MonoBehaviour, IPointerClickHandler
{
    public Image image;
    public Image correctMarkPrefab;
    public Image wrongMarkPrefab;
    public RectTransform[] answerTransforms;

    RawImage rawImage;
    PictureAnswer[] answers;
    Camera imageCamera;
    /// <summary>
    /// isPinching stays true from an accepted pinch start until the touch count changes.
    /// blocksClick is set by a pinch or by a drag past the threshold. isClickBlocked is set from
    /// outside through BlockClick.
    /// </summary>
    bool isPinching = false;
    bool isDragging = false;
    bool blocksClick = false;
    bool isClickBlocked = false;
    Vector2 dragStartPos;
    /// <summary>
    /// Change in scale for each pixel of change in the distance between the two fingers.
    /// </summary>
    float zoomSpeed = 0.001f;
    float scale = 1f;
    HintMagnifier hintMagnifier;
    /// <summary>
    /// Marks a match as coming from this component's own tap, as opposed to a ClickMatchedEvent
    /// raised elsewhere.
    /// </summary>
    bool isSelfClicked = false;
    int levelId;

	// Use this for initialization
	void Awake ()
    {
        imageCamera = Camera.main;
    }

    void Start()
    {
        GameEvents.ClickMatchedEvent.AddListener(OnAnswerMatched);
        GameEvents.ImagePivotEvent.AddListener(HandleImagePivotChange);
        GameEvents.ImageScaleEvent.AddListener(HandleImageScaleChange);
        GameEvents.ImageAnchorEvent.AddListener(HandleImageAnchorChange);
    }

    void OnDestroy()
    {
        GameEvents.ClickMatchedEvent.RemoveListener(OnAnswerMatched);
        GameEvents.ImagePivotEvent.RemoveListener(HandleImagePivotChange);
        GameEvents.ImageScaleEvent.RemoveListener(HandleImageScaleChange);
        GameEvents.ImageAnchorEvent.RemoveListener(HandleImageAnchorChange);
    }

    void Update()
    {
        // A pinch starts only if OnPinchStart accepts both touches; otherwise it is tried again on
        // each frame that two fingers are down.
        if (Input.touchCount == 2)
        {
            isDragging = false;
            if (!isPinching)
                OnPinchStart();
            if (isPinching)
                OnPinch();
        }
        else if (Input.touchCount == 1)
        {
            if (!isDragging)
                OnDragStart();
            else
                OnDrag();
            // isPinching is cleared after the drag handling, so OnDragStart can still see that
            // this finger is left over from a pinch.
            isPinching = false;
        }
        else
        {
            isPinching = false;
            isDragging = false;
        }
    }

    public void BlockClick(bool isBlock)
    {
        isClickBlocked = isBlock;
    }

    void OnPinchStart()
    {
        var touch1 = Input.GetTouch(0);
        var touch2 = Input.GetTouch(1);

        var pos1 = touch1.position;
        var pos2 = touch2.position;
        if (!IsScreenPointInsideImage(pos1) || !IsScreenPointInsideImage(pos2))
            return;

        // Turns the midpoint of the two fingers into a pivot fraction. With a rect 1024 wide,
        // pivot x 0.5 and local x 256, posFromLeft is 768 and pivot x is 0.75.
        var center = (pos1 + pos2) / 2;
        Vector2 clickPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rawImage.rectTransform,
            center, imageCamera, out clickPos);
        var offsetFromCenter = new Vector3(rawImage.rectTransform.pivot.x * rawImage.rectTransform.rect.size.x,
            rawImage.rectTransform.pivot.y * rawImage.rectTransform.rect.size.y);
        var posFromLeft = (Vector2)offsetFromCenter + clickPos;
        var pivot = new Vector2(posFromLeft.x / rawImage.rectTransform.rect.width,
            posFromLeft.y / rawImage.rectTransform.rect.height);

        if (pivot.y > 0 && pivot.y < 1)
        {
            isPinching = true;
            blocksClick = true;

            GameEvents.ImagePivotEvent.Invoke(pivot);
        }
    }

    void OnPinch()
    {
        var touch1 = Input.GetTouch(0);
        var touch2 = Input.GetTouch(1);

        var prevPos1 = touch1.position - touch1.deltaPosition;
        var prevPos2 = touch2.position - touch2.deltaPosition;

        // 前後二 touch 的距離
        var prevMagnitude = (prevPos1 - prevPos2).magnitude;
        var currentMagnitude = (touch1.position - touch2.position).magnitude;

        // Fingers moving apart make the difference negative and the scale grows: a distance going
        // from 200 to 250 adds 0.05. The result is clamped to between 1 and 2.
        var difference = (prevMagnitude - currentMagnitude);
        scale -= difference * zoomSpeed;
        scale = Mathf.Min(2, Mathf.Max(1, scale));
        
        // 重新使縮放對齊兩指的中心
        Vector2 centerMoveDelta = (touch1.deltaPosition + touch2.deltaPosition) / 2;
        Vector2 deltaMoveInRect;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rawImage.rectTransform,
            centerMoveDelta, imageCamera, out deltaMoveInRect);

        GameEvents.ImageScaleEvent.Invoke(scale);
        // The picture is moved by the average screen movement of the two fingers.
        GameEvents.ImageAnchorEvent.Invoke(rawImage.rectTransform.anchoredPosition + centerMoveDelta);
    }

    void OnDragStart()
    {
        var touch = Input.GetTouch(0);
        var touchPos = touch.position;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rawImage.rectTransform,
            touchPos, imageCamera, out dragStartPos);

        isDragging = true;
        // A new one-finger touch starts as a possible tap. It becomes a drag only after moving
        // more than 10 local units. The finger left over from a pinch stays blocked.
        blocksClick = isPinching;
    }

    void OnDrag()
    {
        var touch = Input.GetTouch(0);
        Vector2 touchPosInRect;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rawImage.rectTransform,
            touch.position, imageCamera, out touchPosInRect);
        // This is the offset between the finger's current local point and its starting local
        // point. Because the picture moves with the finger, each frame adds only the new movement.
        // More than 10 units turns a tap into a drag.
        var dragDist = touchPosInRect - dragStartPos;
        if (dragDist.magnitude > 10)
            blocksClick = true;
        rawImage.rectTransform.anchoredPosition += dragDist;

        LimitToBoundary();
    }

    /// <summary>
    /// Converts the pivot-relative point to one measured from the bottom-left corner and tests it
    /// against strict bounds. With size 1024x683, pivot 0.5 and local x -600, x becomes -88, which
    /// is outside.
    /// </summary>
    bool IsScreenPointInsideImage(Vector2 screenPoint)
    {
        Vector2 pos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rawImage.rectTransform, screenPoint, imageCamera, out pos);

        var size = rawImage.rectTransform.rect.size;
        var offsetFromCenter = new Vector2(rawImage.rectTransform.pivot.x * size.x,
            rawImage.rectTransform.pivot.y * size.y);
        var posFromLeft = offsetFromCenter + pos;

        return posFromLeft.x > 0 && posFromLeft.x < size.x &&
            posFromLeft.y > 0 && posFromLeft.y < size.y;
    }

    /// <summary>
    /// Keeps the scaled picture covering its unscaled rect so no gap shows. checkPos is the scaled
    /// picture's left or bottom edge measured from the rect's edge. With width 1000, scale 2, pivot
    /// 0.5 and anchored x 600, checkPos is 100, so x snaps to 500. At scale 1 any offset snaps back
    /// to 0.
    /// </summary>
    void LimitToBoundary()
    {
        var pivot = rawImage.rectTransform.pivot;
        var rect = rawImage.rectTransform.rect.size;
        var rectScale = rawImage.rectTransform.localScale.x;
        var realRect = rect * rectScale;
        var offset = new Vector2(pivot.x * realRect.x, pivot.y * realRect.y);
        var anchoredPos = rawImage.rectTransform.anchoredPosition;
        var checkPos = anchoredPos + rect / 2 - offset;
        if (checkPos.x > 0)
            anchoredPos.x = offset.x - rect.x / 2;
        else if (checkPos.x + realRect.x < rect.x)
            anchoredPos.x = offset.x - rect.x / 2 + rect.x - realRect.x;
        if (checkPos.y > 0)
            anchoredPos.y = offset.y - rect.y / 2;
        else if (checkPos.y + realRect.y < rect.y)
            anchoredPos.y = offset.y - rect.y / 2 + rect.y - realRect.y;
        rawImage.rectTransform.anchoredPosition = anchoredPos;
    }

    /// <summary>
    /// Changes the pivot without moving the picture on screen by shifting localPosition by the
    /// scaled pivot change. Going from pivot 0.5 to 0.75 with width 1000 and scale 2 moves it by
    /// +500.
    /// </summary>
    static void SetPivot(RectTransform rectTransform, Vector2 pivot)
    {
        if (rectTransform == null)
        {
            return;
        }
        var size = rectTransform.rect.size;

        // 修改 pivot, 並計算差
        var deltaPivot = rectTransform.pivot - pivot;
        var deltaPosition = new Vector3(deltaPivot.x * size.x,
            deltaPivot.y * size.y) * rectTransform.localScale.x;

        rectTransform.pivot = pivot;
        rectTransform.localPosition -= deltaPosition;
    }

    void OnAnswerMatched(int answerOrder)
    {
        HideHintMagnifier();

        // answerOrder is 1-based.
        var answerPos = answers[answerOrder - 1].Position;
        var mark = Instantiate(correctMarkPrefab, rawImage.transform);
        mark.rectTransform.anchoredPosition = answerPos;
        // Only a match from this component's own tap raises the position event, and the flag is
        // then cleared.
        if (isSelfClicked)
        {
            isSelfClicked = false;
            GameEvents.ClickMatchedPositionEvent.Invoke(new AnswerPosition(mark.transform, answerOrder));
        }
    }

    void HandleImagePivotChange(Vector2 pivot)
    {
        SetPivot(rawImage.rectTransform, pivot);
    }

    void HandleImageScaleChange(float scale)
    {
        rawImage.rectTransform.localScale = scale * Vector3.one;
    }

    void HandleImageAnchorChange(Vector2 anchorPos)
    {
        rawImage.rectTransform.anchoredPosition = anchorPos;
        LimitToBoundary();
    }

    public void SetAnswers(int levelId, PictureAnswer[] answers)
    {
        this.levelId = levelId;
        this.answers = answers;

        // levelId 23 gives pack 2 and level 3, so the path is "Pictures/Pack_002/Level_003a". The
        // bytes are decoded by LoadImage.
        int packNumber = (levelId - 1) / 10;
        int levelNumber = (levelId - 1) % 10 + 1;
        var fileName = $"Pictures/Pack_{packNumber:000}/Level_{levelNumber:000}a";
        TextAsset bytesText = Resources.Load<TextAsset>(fileName);
        var texture = new Texture2D(1024, 683, TextureFormat.RGB24, false);
        texture.LoadImage(bytesText.bytes);

        // Unity allows only one Graphic per GameObject, so the Image must be destroyed immediately
        // before the RawImage can be added.
        DestroyImmediate(image);
        image = null;
        rawImage = gameObject.AddComponent<RawImage>();
        rawImage.texture = texture;
    }

    public void ShowDiffs()
    {
        for (var i = 0; i < answerTransforms.Length; i++)
        {
            var answerTransform = answerTransforms[i];
            var answerNumber = i + 1;
            // For example, level 23 and answer 2 give "Diffs/023_002". The 2x2 texture is resized
            // by LoadImage, and clamping stops the edges from wrapping.
            var fileName = string.Format("Diffs/{0:000}_{1:000}", levelId, answerNumber);
            TextAsset bytesText = Resources.Load<TextAsset>(fileName);
            var texture = new Texture2D(2, 2, TextureFormat.RGB24, false);
            texture.LoadImage(bytesText.bytes);
            texture.wrapMode = TextureWrapMode.Clamp;

            DestroyImmediate(answerTransform.GetComponent<Image>());
            var rawImage = answerTransform.gameObject.AddComponent<RawImage>();
            rawImage.texture = texture;
            answerTransform.gameObject.SetActive(true);
        }
    }

    public HintMagnifier ShowHint(Vector2 hintPosition)
    {
        hintMagnifier = HintMagnifier.Zoom(rawImage.transform, hintPosition);
        return hintMagnifier;
    }

    /// <summary>
    /// Also resets the scale field, so the next pinch starts from 1.
    /// </summary>
    public void ZoomOut()
    {
        SetPivot(rawImage.rectTransform, new Vector2(0.5f, 0.5f));
        rawImage.rectTransform.anchoredPosition = Vector2.zero;
        rawImage.rectTransform.localScale = Vector3.one;
        scale = 1f;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // A block from BlockClick, a drag that moved past the threshold, an active pinch, or an
        // EventSystem drag suppresses the tap.
        if (isClickBlocked || (isDragging && blocksClick) || isPinching || eventData.dragging)
            return;

        // Move too much is not click
        if ((eventData.position - eventData.pressPosition).magnitude > 20)
            return;

        Vector2 localPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rawImage.rectTransform,
            eventData.position, imageCamera, out localPos);

        // convert to a position relative to the center (pivot 0.5, 0.5)
        var pivotOffset = rawImage.rectTransform.pivot - Vector2.one * 0.5f;
        var rawImageSize = rawImage.rectTransform.rect.size;
        localPos += new Vector2(pivotOffset.x * rawImageSize.x, pivotOffset.y * rawImageSize.y);

        MatchResult matchResult = MatchAnswer(localPos);
        // AlreadyMatched leaves no mark and has no effect.
        switch (matchResult)
        {
            case MatchResult.Correct:
                CheckIfWin();
                break;
            case MatchResult.Wrong:
                var mark = Instantiate(wrongMarkPrefab, rawImage.transform);
                mark.rectTransform.anchoredPosition = localPos;
                GameEvents.ClickWrongEvent.Invoke();
                break;
        }
    }

    /// <summary>
    /// The first answer in array order within 80 units wins. isSelfClicked is set before the event
    /// is invoked so that OnAnswerMatched sees it.
    /// </summary>
    MatchResult MatchAnswer(Vector2 position)
    {
        for (var i = 0; i < answers.Length; i++)
        {
            var answer = answers[i];
            var dist = Vector2.Distance(position, answer.Position);
            if (dist < 80)
            {
                if (answer.Matched)
                    return MatchResult.AlreadyMatched;
                answer.Matched = true;
                var answerOrder = i + 1;
                isSelfClicked = true;
                GameEvents.ClickMatchedEvent.Invoke(answerOrder);
                return MatchResult.Correct;
            }
        }
        return MatchResult.Wrong;
    }

    void CheckIfWin()
    {
        if (answers.All(x => x.Matched))
            GameEvents.GameWinEvent.Invoke();
    }

    public void HideHintMagnifier()
    {
        if (hintMagnifier != null)
        {
            Destroy(hintMagnifier.gameObject);
            hintMagnifier = null;
        }
    }

    void AddEffects(Transform parentTransform)
    {
        var effectPrefab = Resources.Load<GameObject>("Prefabs/CorrectParticle");
        var effectObj = Instantiate(effectPrefab, parentTransform);
    }
}

/// <summary>
/// Position is a center-relative local point compared in MatchAnswer, and Matched is set by
/// MatchAnswer. The (x, y) constructor leaves RectTransform null.
/// </summary>
public class PictureAnswer
{
    public PictureAnswer(RectTransform rectTransform, Vector2 position)
    {
        RectTransform = rectTransform;
        Position = position;
        Matched = false;
    }

    public PictureAnswer(float x, float y)
    {
        Position = new Vector2(x, y);
        Matched = false;
    }

    public RectTransform RectTransform { get; private set; }
    public Vector2 Position { get; private set; }

    public bool Matched { get; set; }
}
