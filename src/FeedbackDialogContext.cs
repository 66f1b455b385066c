/// <summary>
/// Carries the chapter, level and LevelInfo given to the feedback dialog, with read-only setters
/// from outside; FeedbackDialog reads LevelInfo.Id to tag what it sends.
/// </summary>
public class FeedbackDialogContext : DialogContext
{
    public FeedbackDialogContext(int chapter, int level, LevelInfo levelInfo) : base()
    {
        Chapter = chapter;
        Level = level;
        LevelInfo = levelInfo;
    }

    public int Chapter
    {
        get; private set;
    }

    public int Level
    {
        get; private set;
    }

    public LevelInfo LevelInfo
    {
        get; private set;
    }
}
