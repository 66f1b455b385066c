/*
 * Asks the player whether they liked the current level. Its context carries the chapter, level and
 * LevelInfo that PauseDialog collected. A like is recorded, then the dialog closes with a
 * thank-you tip. A dislike is recorded, then FeedbackDialog opens with the same three values. The
 * parameterless Close raises GameResumeEvent after closing.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PreferDialogContext : DialogContext
{
    public int Chapter { get; private set; }
    public int Level { get; private set; }
    public LevelInfo LevelInfo { get; private set; }

    /// <summary>
    /// Passes null to the DialogContext base; all three values are fixed once built.
    /// </summary>
    public PreferDialogContext(int chapter, int level, LevelInfo levelInfo) : base(null)
    {
        Chapter = chapter;
        Level = level;
        this.LevelInfo = levelInfo;
    }
}

public class PreferDialog : Dialog<PreferDialogContext>
{
    public void OnLikeClick()
    {
        // The level's Id, turned into a string, keys the feedback entry, so LevelInfo must not be
        // null.
        FeedbackUtils.Like(dialogContext.LevelInfo.Id.ToString());
        Close();
        TipController.instance.ShowTip("Thank you for your feedback!");
    }

    public void OnDislikeClick()
    {
        FeedbackUtils.Dislike(dialogContext.LevelInfo.Id.ToString());
        // Uses the callback overload, so FeedbackDialog opens from the close callback and the
        // parameterless override's resume event is not raised here.
        Close(delegate
        {
            DialogUtil.ShowDialogWithContext<FeedbackDialogContext>("FeedbackDialog",
                new FeedbackDialogContext (
                    dialogContext.Chapter,
                dialogContext.Level,
                dialogContext.LevelInfo
                ));;
        });
    }

    public void OnCloseClick()
    {
        Close();
    }

    public override void Close()
    {
        base.Close(delegate
        {
            GameEvents.GameResumeEvent.Invoke();
        });
    }
}
