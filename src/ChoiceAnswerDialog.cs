/*
 * Shows a multiple-choice answer screen for a chapter with a strip of the chapter's clues, and
 * plays clue fly-in effects while the player answers. Show instantiates the context's choice
 * prefab, hands it the chapter info, fills the clue strip and subscribes to the two answer events,
 * which OnDestroy unsubscribes. GameAnswerRightEffectEvent triggers ShowClueEffect, and
 * GameAnswerRightEvent closes the dialog. The Close override then opens the win dialog with the
 * context's chapter, level and ad data. ChoiceAnswerDialogContext carries those values and has a
 * shorter constructor for when no ad data is given.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChoiceAnswerDialog : Dialog<ChoiceAnswerDialogContext>
{
    public Transform container;
    private ChapterInfo chapterInfo;
    /// <summary>
    /// Clue slots indexed by a running count over all the chapter's clues, so the array needs as
    /// many slots as the chapter has clues.
    /// </summary>
    public Image[] clues;
    public GameObject imagePrefab;
    public GameObject imageCollectedPrefab;

    public override void Show()
    {
        base.Show();
        // chapterInfo must be loaded before the choice prefab receives it and before ShowClue
        // reads it.
        chapterInfo = LevelManager.Instance.GetChapter(dialogContext.Chapter);
        GameEvents.GameAnswerRightEvent.AddListener(AnswerRight);
        GameEvents.GameAnswerRightEffectEvent.AddListener(ShowClueEffect);
        GameObject gameObj = GameObject.Instantiate(dialogContext.ChoicePrefab, container);
        gameObj.GetComponent<ChoiceAnswer>().SetChapterInfo(chapterInfo);
        ShowClue();
    }

    private void AnswerRight()
    {
        // Close opens the win dialog.
        Close();
    }

    /// <summary>
    /// Removing the listeners here stops the static events from calling into a destroyed dialog.
    /// </summary>
    private void OnDestroy()
    {
        GameEvents.GameAnswerRightEvent.RemoveListener(AnswerRight);
        GameEvents.GameAnswerRightEffectEvent.RemoveListener(ShowClueEffect);
    }

    private void ShowClue()
    {
        int index = 0;

        // Unlike the case info dialog, the flag here does not depend on start or end. A passed
        // chapter shows every clue collected, and in a later chapter only levels with Order up to
        // PassedLevel are collected.
        for (int i = 0; i < chapterInfo.LevelList.Length; i++)
        {
            var level = chapterInfo.LevelList[i];
            if (dialogContext.Chapter <= LevelManager.Instance.PassedChapter)
            {
                for (int j = 0; j < level.Clues.Length; j++)
                {
                    MarkClueCollected(level.Clues[j], index, true);
                    index++;
                }
            }
            else
            {
                for (int j = 0; j < level.Clues.Length; j++)
                {
                    if (level.Order <= LevelManager.Instance.PassedLevel)
                    {
                        MarkClueCollected(level.Clues[j], index, true);
                    }
                    else
                    {
                        MarkClueCollected(level.Clues[j], index, false);
                    }
                    index++;
                }
            }
        }
        for (int i = index; i < clues.Length; i++)
        {
            clues[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Collected clues go inside a wrapper from imageCollectedPrefab; uncollected ones are tinted
    /// black at 0.6 alpha to appear as a silhouette. All images are 80 by 80.
    /// </summary>
    private void MarkClueCollected(Clue clue, int index, bool isCollected)
    {
        if (isCollected)
        {
            GameObject imgObj = GameObject.Instantiate(imageCollectedPrefab, clues[index].transform);
            GameObject img = GameObject.Instantiate(imagePrefab, imgObj.transform);
            img.GetComponent<RectTransform>().sizeDelta = new Vector2(80, 80);
            img.GetComponent<Image>().sprite = clue.GetSprite();
        }
        else
        {
            GameObject img = GameObject.Instantiate(imagePrefab, clues[index].transform);
            img.GetComponent<RectTransform>().sizeDelta = new Vector2(80, 80);
            img.GetComponent<Image>().sprite = clue.GetSprite();
            img.GetComponent<Image>().color = new Color(0, 0, 0, 0.6f);
        }
    }

    /// <summary>
    /// A copy of the level's first clue sprite starts at slot index and flies to targetPos, a world
    /// position. The ClueBoom particles are created at targetPos but stopped until the clue
    /// arrives.
    /// </summary>
    private void ShowClueEffect(Vector2 targetPos, int index, LevelInfo levelInfo)
    {
        GameObject flyingClue = GameObject.Instantiate(imagePrefab, this.transform);
        flyingClue.GetComponent<RectTransform>().transform.position = clues[index].GetComponent<RectTransform>().transform.position;
        flyingClue.GetComponent<RectTransform>().sizeDelta = new Vector2(80, 80);
        flyingClue.GetComponent<Image>().sprite = levelInfo.Clues[0].GetSprite();
        GameObject effect = Resources.Load<GameObject>("Prefabs/Effects/ClueBoom");
        GameObject effectObj = GameObject.Instantiate(effect);
        effectObj.transform.position = targetPos;
        var effects = effectObj.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < effects.Length; i++)
        {
            effects[i].Stop();
        }

        // Random.Range with int bounds excludes the maximum, so this picks Up or Down with equal
        // chance.
        ParticleMoveType moveType = Random.Range(0, 2) == 1 ? ParticleMoveType.Up : ParticleMoveType.Down;
        Vector3[] paths = GetMovePath.GetDiamondMovePath(flyingClue.GetComponent<RectTransform>().transform.position, targetPos, moveType).ToArray();
        Image img = flyingClue.GetComponent<Image>();
        RectTransform tr = flyingClue.GetComponent<RectTransform>();
        Sequence mySequence = DOTween.Sequence();
        // The leading interval of index seconds staggers several clues. For index 2: wait until 2
        // s, follow the path for 1 s to 3 s, pause 0.3 s, start the particles at 3.3 s, fade out
        // by 3.5 s, then destroy the copy.
        mySequence.AppendInterval(index).Append(tr.DOScale(2.5f, 0.3f)).Join(tr.DOPath(paths, 1, PathType.Linear, PathMode.Full3D, 10)).Join(tr.DOScale(1, 0.3f)).AppendInterval(0.3f).AppendCallback(() =>
        {
            for (int i = 0; i < effects.Length; i++)
            {
                effects[i].Play();
            }
        }).Append(img.DOFade(0, 0.2f)).OnComplete(() =>
        {
            GameObject.Destroy(flyingClue);
        });
    }

    public override void Close()
    {
        base.Close();
        // base.Close runs first, then the win dialog opens with the context's chapter, level and
        // ad values.
        DialogUtil.ShowDialogWithContext<WinDialogContext>("WinDialog", new WinDialogContext(dialogContext.Chapter, dialogContext.Level, dialogContext.FloatVideoAd, dialogContext.InHouseAdLargeImg, dialogContext.IsVideoAdCheat, dialogContext.IsChapterEnd));
    }
}

public class ChoiceAnswerDialogContext : DialogContext
{
    /// <summary>
    /// Leaves FloatVideoAd and InHouseAdLargeImg null and both flags false, and these pass on to
    /// the win dialog as they are.
    /// </summary>
    public ChoiceAnswerDialogContext(int chapter, int level, GameObject prefab) : base(null)
    {
        Chapter = chapter;
        Level = level;
        ChoicePrefab = prefab;
    }

    public ChoiceAnswerDialogContext(int chapter, int level, FloatVideoAd floatVideoAd, InHouseAdLargeImg inHouseAdLargeImg, bool isVideoAdCheat, bool isChapterEnd, GameObject prefab) : base(null)
    {
        Chapter = chapter;
        Level = level;
        FloatVideoAd = floatVideoAd;
        InHouseAdLargeImg = inHouseAdLargeImg;
        IsVideoAdCheat = isVideoAdCheat;
        IsChapterEnd = isChapterEnd;
        ChoicePrefab = prefab;
    }

    public int Chapter { get; private set; }
    public int Level { get; private set; }

    public bool IsVideoAdCheat { get; private set; }

    public FloatVideoAd FloatVideoAd { get; set; }
    public InHouseAdLargeImg InHouseAdLargeImg { get; set; }
    public bool IsChapterEnd { get; private set; }
    public GameObject ChoicePrefab { get; private set; }
}
