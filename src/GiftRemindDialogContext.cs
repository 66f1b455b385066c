/// <summary>
/// Data for the gift reminder dialog. The two bool constructors mark the reward as unlimited lives,
/// and the shorter one leaves freeTime at 0. The third takes any reward type with a coin amount.
/// All fields are public and writable.
/// </summary>
public class GiftRemindDialogContext : DialogContext
{
    public GiftRemindDialogContext(bool isShowDesc, int freeTime) : base() {
        this.isShowDesc = isShowDesc;
        this.freeTime = freeTime;
        rewardType = RewardType.UnlimitedLives;
    }
    
    public GiftRemindDialogContext(bool isShowDesc) : base() {
        this.isShowDesc = isShowDesc;
        rewardType = RewardType.UnlimitedLives;
    }

    public GiftRemindDialogContext(RewardType type , int coin) : base() {
        rewardType = type;
        coins = coin;
    }

    public bool isShowDesc;
    public int freeTime;
    public int coins;
    public RewardType rewardType;
}
