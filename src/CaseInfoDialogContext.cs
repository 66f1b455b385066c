/// <summary>
/// Holds the values a case-info dialog is opened with: a chapter, a start flag, an optional play
/// delay, an in-house ad image and two more flags. Each of the three constructors sets a larger set
/// of these, and anything a constructor skips keeps its default of zero, false or null. All setters
/// are private, so the values cannot be reassigned after construction, and From is left null by the
/// base call.
/// </summary>
public class CaseInfoDialogContext : DialogContext
{
    public CaseInfoDialogContext(int chapter, bool isStart) : base() {
		Chapter = chapter;
		IsStart = isStart;
	}
    
    public CaseInfoDialogContext(int chapter, bool isStart, float playDelay) : base() {
        Chapter = chapter;
        IsStart = isStart;
        PlayDelay = playDelay;
    }

    public CaseInfoDialogContext(int chapter, bool isStart, float playDelay, InHouseAdLargeImg inHouseAdLargeImg, bool isVideoAdCheat, bool isChapterEnd) : base() {
        Chapter = chapter;
        IsStart = isStart;
        PlayDelay = playDelay;
        InHouseAdLargeImg = inHouseAdLargeImg;
        IsVideoAdCheat = isVideoAdCheat;
        IsChapterEnd = isChapterEnd;
    }

    public int Chapter {
        get;
        private set;
    }
    
    public bool IsStart {
        get;
        private set;
    }
    
    public float PlayDelay {
        get;
        private set;
    }

    public InHouseAdLargeImg InHouseAdLargeImg {
        get;
        private set;
    }

    public bool IsVideoAdCheat {
        get;
        private set;
    }

    public bool IsChapterEnd {
        get;
        private set;
    }
}
