/*
 * Handles taps on a picture of choices by moving the tap into the rect's centre-origin local space
 * and hit-testing it against each choice. A hit on the choice numbered answerOrder places a
 * correct mark, plays a clue effect for every clue of the chapter's levels and raises the
 * right-answer event later. Any other tap places a wrong mark at the point. SetChapterInfo must
 * come before a correct tap.
 */
using static Reg;
using UnityEngine;
using UnityEngine.EventSystems;

public class ChoiceAnswer : MonoBehaviour, IPointerClickHandler
{
    public RectTransform[] choices;
    public RectTransform[] cluesTarget;

    public GameObject wrongMarkPrefab;
    public GameObject correctMarkPrefab;

    /// <summary>
    /// 1-based index into choices of the correct one.
    /// </summary>
    public int answerOrder;

    private Camera imageCamera;
    private RectTransform rect;
    private ChapterInfo chapterInfo;
    /// <summary>
    /// Set on the first correct tap, after which taps are ignored.
    /// </summary>
    private bool isOver;

    private void Awake()
    {
        imageCamera = Camera.main;
        rect = GetComponent<RectTransform>();
    }

    public void SetChapterInfo(ChapterInfo chapterInfo)
    {
        this.chapterInfo = chapterInfo;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (isOver) {
            return;
        }
        Vector2 pointPosition;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, eventData.position, imageCamera, out pointPosition);
        // Shifts the point so the origin is the rect's centre whatever its pivot; with pivot (0,0)
        // and size 200x100 the offset is (-100,-50).
        Vector2 pivot = rect.pivot - Vector2.one / 2f;
        Vector2 rectSize = rect.rect.size;
        pointPosition = pointPosition + new Vector2(pivot.x * rectSize.x, pivot.y * rectSize.y);
        bool isRight = MatchAnswer(pointPosition);
        if (isRight) {
            isOver = true;
            int answerCount = ShowAnswerEffect();
            // Waits 1.1 seconds per clue effect plus one, so 3 clues give 4.4 seconds.
            Timer.Schedule(1.1f * (answerCount + 1), () => {
                GameEvents.GameAnswerRightEvent.Invoke();
            }, this);
            var go = Instantiate(correctMarkPrefab, rect.transform);
            go.GetComponent<RectTransform>().anchoredPosition = choices[answerOrder - 1].anchoredPosition;
        } else {
            var go = Instantiate(wrongMarkPrefab, rect.transform);
            go.GetComponent<RectTransform>().anchoredPosition = pointPosition;
        }
    }

    private bool MatchAnswer(Vector2 position)
    {
        for (int i = 0; i < choices.Length; i++) {
            var c = choices[i];
            var cRect = c.rect;
            var left = c.anchoredPosition.x - cRect.width / 2;
            var right = c.anchoredPosition.x + cRect.width / 2;
            var top = c.anchoredPosition.y + cRect.height / 2;
            var bottom = c.anchoredPosition.y - cRect.height / 2;
            if (position.x > left && position.x < right && position.y > bottom && position.y < top) {
                var answer = i + 1;
                if (answer == answerOrder) {
                    return true;
                }
                // The first choice containing the point decides, so a later overlapping choice is
                // never tested.
                break;
            }
        }
        return false;
    }

    private int ShowAnswerEffect()
    {
        if (cluesTarget.Length == 0) {
            return 0;
        }
        int answerCount = 0;
        for (int i = 0; i < chapterInfo.LevelList.Length; i++) {
            var levelInfo = chapterInfo.LevelList[i];
            for (int j = 0; j < levelInfo.Clues.Length; j++) {
                // answerCount indexes cluesTarget, which needs at least as many entries as there
                // are clues across all levels.
                GameEvents.GameAnswerRightEffectEvent.Invoke((Vector2)cluesTarget[answerCount].position, answerCount, levelInfo);
                answerCount++;
            }
        }
        return answerCount;
    }
}
