/*
 * Reward reminder dialog for either a coin reward or an unlimited-lives time limit. Show fills the
 * texts from the context, and OK pays out coins for coin rewards before closing.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GiftRemindDialog: Dialog<GiftRemindDialogContext>
{
    [SerializeField]
    private Image image;
    [SerializeField]
    private Image countBg;
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text remindText;
    [SerializeField]
    private Text messageText;
    [SerializeField]
    private Text btnText;
    
    [SerializeField]
    private Transform dialogContainer;

    [SerializeField]
    public Button claimBtn;

    [SerializeField]
    public Sprite cashSprite;

    private Sequence tweener;
    private RewardType mRewardType;

    public override void Show() {
        base.Show();
        // Without a context the reward counts as unlimited lives and the message text is hidden.
        this.mRewardType = dialogContext != null ? dialogContext.rewardType : RewardType.UnlimitedLives;

        if (dialogContext != null) {
            if (this.mRewardType == RewardType.Coin) {
                titleText.text = "Reward";
                remindText.text = "Welcome back!";
                messageText.text = string.Format("+{0}", dialogContext.coins);
                countBg.gameObject.SetActive(false);
                image.sprite = cashSprite;
            } else {
                // Example: freeTime 10 gives "Limit: 10 mins".
                messageText.text = string.Format("Limit: {0} mins", dialogContext.freeTime);
            }
        } else {
            messageText.gameObject.SetActive(false);
        }
    }

    public void OnOkBtnClicked() {
        if (this.mRewardType == RewardType.Coin) {
            // Coins fly from the reward image's position. The welcome-reward amount is used only
            // when there is no context.
            AddCoinsAnimation.AddCoins(dialogContext != null ? dialogContext.coins:RewardManager.GetWelcomRewardCoins(), image.transform.position,true);
        }
        Close();
        
    }

}
