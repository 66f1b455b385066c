/*
 * Holds the data a win dialog needs: the finished chapter and level plus two ad objects. Chapter,
 * level and the two flags are fixed at construction, while the ad properties can still be set
 * afterwards.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using static Reg;

public class WinDialogContext : DialogContext
{
    /// <summary>
    /// This shorter overload leaves IsVideoAdCheat and IsChapterEnd false.
    /// </summary>
    public WinDialogContext(int chapter, int level, FloatVideoAd floatVideoAd, InHouseAdLargeImg inHouseAdLargeImg)
        : base(null)
    {
        this.Chapter = chapter;
        this.Level = level;
        this.FloatVideoAd = floatVideoAd;
        this.InHouseAdLargeImg = inHouseAdLargeImg;
    }

    public WinDialogContext(int chapter, int level, FloatVideoAd floatVideoAd, InHouseAdLargeImg inHouseAdLargeImg,
        bool isVideoAdCheat, bool isChapterEnd) : base(null)
    {
        this.Chapter = chapter;
        this.Level = level;
        this.FloatVideoAd = floatVideoAd;
        this.InHouseAdLargeImg = inHouseAdLargeImg;
        this.IsVideoAdCheat = isVideoAdCheat;
        this.IsChapterEnd = isChapterEnd;
    }

    public int Chapter
    {
        get;
        private set;
    }

    public int Level
    {
        get;
        private set;
    }

    public bool IsVideoAdCheat
    {
        get;
        private set;
    }

    public FloatVideoAd FloatVideoAd
    {
        get;
        set;
    }

    public InHouseAdLargeImg InHouseAdLargeImg
    {
        get;
        set;
    }

    public bool IsChapterEnd
    {
        get;
        private set;
    }
}
