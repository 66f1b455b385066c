/*
 * Holds the immutable values that the game controller passes to NewModeResultDialog: level number,
 * level info, win flag and first-failure flag.
 */
using UnityEngine;

public class NewModeResultDialogContext : DialogContext {

    /// <summary>
    /// The base receives null; the dialog reads only these properties.
    /// </summary>
    public NewModeResultDialogContext(int chapter, NewModeLevelInfo levelInfo, bool isWin, bool isFirstFailure) : base(null) {

        this.Chapter = chapter;
        this.LevelInfo = levelInfo;
        this.IsWin = isWin;
        this.IsFirstFailure = isFirstFailure;
    }
    public int Chapter { get; private set; }
    public NewModeLevelInfo LevelInfo { get; private set; }
    public bool IsWin { get; private set; }
    public bool IsFirstFailure { get; private set; }
}
