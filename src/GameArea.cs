/*
 * Builds two copies of a level's picture, the lower one flipped vertically in mirror mode, and
 * drives hints, guide hands and input blocking on both. SetGameSession must run before
 * SetGuideHand, ShowHint, HideHint or BlockClick, because it creates both areas and the guide-hand
 * pool. The pool is a copy of the session's answers and shrinks as answers are found or pointed
 * at.
 */
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class GameArea : MonoBehaviour
{
    public RectTransform upContainer;
    public RectTransform downContainer;

    private PictureArea upArea;
    private PictureArea downArea;

    private GameSession gameSession;
    private List<PictureAnswer> guideHandPos;

    /// <summary>
    /// Shrinks the area only when the height left after two bands of 206 px, scaled to the screen
    /// width, is short for the 1080:1476 shape. On a 1080x1800 screen the usable height is 1388 and
    /// 1388/1080 is less than 1476/1080, so the scale is 1388/1476 ≈ 0.94. The area is never
    /// enlarged.
    /// </summary>
    void Start()
    {
        float st_width = 1080;
        float st_height = 1476;
        float offset = 206;
        float width = Screen.width;
        float scale;

        float offset_width = offset * width / st_width;

        float height = Screen.height - offset_width * 2;
        if (height / width < st_height / st_width)
        {
            scale = (st_width / st_height) * (height / width);
            transform.localScale = Vector3.one * scale;
        }
    }

    public void SetGameSession(GameSession session)
    {
        gameSession = session;
        upArea = Instantiate<PictureArea>(session.RawLevel.PicturePrefab, upContainer);
        downArea = Instantiate<PictureArea>(session.RawLevel.PicturePrefab, downContainer);

        if (session.IsMirroMode)
        {
            // Flips the lower copy vertically. The two-argument Vector3 sets z to 0.
            downContainer.localScale = new Vector3(1, -1);
        }

        upArea.SetAnswers(gameSession.RawLevel.Id, gameSession.Answers);
        // Only the upper copy shows the differences.
        upArea.ShowDiffs();

        downArea.SetAnswers(gameSession.RawLevel.Id, gameSession.Answers);

        guideHandPos = gameSession.Answers.ToList();
    }

    public void SetGuideHand(GameObject[] guideHand, PictureAnswer fundAnswer = null)
    {
        // The found answer leaves the pool first, so hands never point at it.
        if (fundAnswer != null)
            guideHandPos.Remove(fundAnswer);

        if (guideHandPos.Count == 0)
            return;

        int index = Random.Range(0, guideHandPos.Count);
        PictureAnswer guideAnswer = guideHandPos[index];

        // With two or fewer answers left, both hands are destroyed and no answer is taken from the
        // pool.
        if (guideHandPos.Count <= 2)
        {
            Destroy(guideHand[0]);
            Destroy(guideHand[1]);
            return;
        }
        guideHand[0].transform.SetParent(upArea.transform);
        guideHand[1].transform.SetParent(downArea.transform);

        for (int i = 0; i < guideHand.Length; i++)
        {
            guideHand[i].GetComponent<RectTransform>().anchoredPosition = guideAnswer.Position;
            guideHand[i].GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        }

        // One of the two hands, picked at random, has its first child hidden.
        Transform hand = guideHand[Random.Range(0, 2)].transform;
        hand.GetChild(0).gameObject.SetActive(false);

        // The chosen answer leaves the pool, so the next call points elsewhere.
        guideHandPos.Remove(guideAnswer);
    }

    public AnswerPosition ShowHint()
    {
        PictureAnswer answer = null;
        int order = 0;

        // order is the 1-based position of the first unmatched answer; if the third answer is the
        // first unmatched one, order is 3.
        foreach (var it in gameSession.Answers)
        {
            order++;
            if (it.Matched == false)
            {
                answer = it;
                break;
            }
        }

        if (answer == null)
        {
            return null;
        }

        HintMagnifier hintMag = null;

        // Range with int bounds excludes 2, so each area is chosen half the time.
        if (Random.Range(0, 2) == 0)
        {
            upArea.ZoomOut();
            hintMag = upArea.ShowHint(answer.Position);
        }
        else
        {
            downArea.ZoomOut();
            hintMag = downArea.ShowHint(answer.Position);
        }

        return new AnswerPosition(hintMag.transform, order);
    }

    public void HideHint()
    {
        upArea.HideHintMagnifier();
        downArea.HideHintMagnifier();
    }

    public void BlockClick(bool isBlock)
    {
        upArea.BlockClick(isBlock);
        downArea.BlockClick(isBlock);
    }
}

public class AnswerPosition
{
    public AnswerPosition(Transform answerTransform, int order)
    {
        AnswerTransform = answerTransform;
        Order = order;
    }

    public Transform AnswerTransform { get; set; }

    public int Order { get; set; }
}
