/*
 * Collects free-text feedback and an optional name. The name is saved in player prefs and filled
 * in again on the next Show, and any close resumes the game through the Close override.
 */
using UnityEngine;
using UnityEngine.UI;


public class FeedbackDialog : Dialog<FeedbackDialogContext>
{
    public InputField wordInputField;
    public InputField nameInputField;

    public override void Show()
    {
        base.Show();
        var name = CPlayerPrefs.GetString("feedback_input_name");
        if (!string.IsNullOrEmpty(name))
        {
            nameInputField.text = name;
        }
    }

    public void OnSubmitClicked()
    {
        string inputText = wordInputField.text;
        string inputName = nameInputField.text;
        // An empty name is saved as an empty string, so each submit overwrites the stored name.
        if(IsInValid(inputName))
        {
            inputName = string.Empty;
        }
        CPlayerPrefs.SetString("feedback_input_name", inputName);
        CPlayerPrefs.Save();
        // Empty feedback is not sent, but the dialog still closes and shows the thank-you tip.
        if (!IsInValid(inputText))
        {           
            FeedbackUtils.Feedback(dialogContext.LevelInfo.Id.ToString(), inputName, inputText);
        }
        Close();
        TipController.instance.ShowTip("Thank you for your feedback!");
    }

    private bool IsInValid(string text)
    {
        return string.IsNullOrEmpty(text);
    }

    public void OnCloseClick()
    {
        Close();
    }

    public override void Close()
    {
        // Both submit and the close button come here, so GameResumeEvent fires after either one as
        // the close callback.
        base.Close(() =>
        {
            GameEvents.GameResumeEvent.Invoke();
        });
    }
}
