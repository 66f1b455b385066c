/*
 * Runs the level-complete screen, which fades in its art and lays out the chapter's clues as
 * collected images or dark silhouettes. It then either offers a rewarded-video gift (coins or a
 * spin) or grants the base finish coins at once. Ad outcomes arrive through three dispatcher
 * events: a click sets isClickVideoBtn, "doubleVideoRewarded" sets isRewarded, and
 * "doubleVideoClosed" grants the gift only if isRewarded is already set. The listeners are removed
 * in OnDestroy, or earlier when the spin dialog opens. isInHouseAdShown limits the in-house ad to
 * one showing and changes where Next leads.
 */
using UnityEngine;
using DG.Tweening;

public class WinDialog : Dialog<WinDialogContext>
{
    public RectTransform title;
    public UnityEngine.UI.Image man;
    public UnityEngine.UI.Image shadow;
    public CanvasGroup rewardGroup;
    public RewardedAdButton adButton;
    public UnityEngine.UI.Image btn1;
    public UnityEngine.UI.Image btn2;
    public UnityEngine.UI.Image hiddenBtn;
    public UnityEngine.UI.Text adRewardCoinText;
    bool isRewarded;
    bool isClickVideoBtn;

    //线索
    public UnityEngine.UI.Image[] clues;
    public GameObject imagePrefab;
    public GameObject imageCollectedPrefab;
    public GameObject coinContainer;
    public GameObject spinContainer;
    public GameObject hintTipPrefab;
    public UnityEngine.UI.Image energyImage;
    [SerializeField] GameObject flashShadow;
    public UnityEngine.UI.Button coinGroupButton;
    public UnityEngine.UI.Button energyGroupButton;

    [Header("Float Video ad")]
    [SerializeField] public GameObject[] floatVideoAdPositions;
    private float startFlashShadowX;
    public Canvas canvas;

    ChapterInfo chapterInfo;
    GiftType mGiftType;

	bool isInHouseAdShown;

    public override void Show()
    {
        base.Show();
        // ShowClue reads chapterInfo later in Show, so it must be loaded here first.
        chapterInfo = LevelManager.Instance.GetChapter(dialogContext.Chapter);
        // Man, shadow and both buttons start invisible so that the tweens below can fade them in.
        UnityUtil.SetAlpha(man, 0);
        UnityUtil.SetAlpha(shadow, 0);
        CustomUtil.SetGroupAlpha(btn1.gameObject, 0);
        CustomUtil.SetGroupAlpha(btn2.gameObject, 0);

        // This is an exact float match, so it is true only when width divided by height is exactly
        // 0.75, as with 1536x2048. Those screens lift the clue row to y 168 and slide the title to
        // anchored y -70, while all other screens move the title to world y 0.5.
        if((float)UnityEngine.Screen.width / (float)UnityEngine.Screen.height == 0.75f) {
            clues[0].transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(clues[0].transform.parent.GetComponent<RectTransform>().anchoredPosition.x, 168f);
            DG.Tweening.Sequence s = DG.Tweening.DOTween.Sequence();
            s.Append(man.DOFade(1, 0.3f)).Append(shadow.DOFade(1, 0.2f)).Append(title.DOAnchorPosY(-70, 0.5f).SetEase(DG.Tweening.Ease.OutBack));
        } else {
            DG.Tweening.Sequence s = DG.Tweening.DOTween.Sequence();
            s.Append(man.DOFade(1, 0.3f)).Append(shadow.DOFade(1, 0.2f)).Append(title.transform.DOMoveY(0.5f, 0.5f).SetEase(DG.Tweening.Ease.OutBack));
        }
        // This is recorded before ShowRewardButton can start PlayVideoButtonAnim, which moves the
        // shadow to the negation of this x.
        startFlashShadowX = flashShadow.transform.localPosition.x;

        // After 0.6 s every child of the title fades its Text to full alpha, so each child is
        // expected to carry a Text component.
        Timer.Schedule(0.6f, () =>
        {
            for (int i = 0; i < title.childCount; i++)
            {
                title.GetChild(i).GetComponent<UnityEngine.UI.Text>().DOFade(1f, 0.2f);
            }
        }, this);

        // 显示通关奖励
        bool needShowReward = GiftManager.Instance.IsShowRewardButton(LevelManager.Instance.GetDisplayLevel() - 1);
        // PlatButtonAnim runs before ShowRewardButton, and the same flag sets how long the play
        // buttons wait to appear.
        PlatButtonAnim(needShowReward);
        // The label is filled on both branches, even when the ad button ends up hidden.
        adRewardCoinText.text = string.Format("+{0}", RewardManager.GetLevelFinishVideoRewardCoins());
        if (needShowReward)
        {
            ShowRewardButton();
        }
        else
        {
            // Without a reward button, the base finish coins are granted straight away, animated
            // from the hidden ad button's position, and only when the amount is positive.
            adButton.gameObject.SetActive(false);
            int coins = RewardManager.GetLevelFinishCoins();
            if (coins > 0)
            {
                AddCoinsAnimation.AddCoins(coins, adButton.transform.position, true);
            }
        }        
        
        // These listeners are added on each Show, and UnRegisterAdCallBack removes the same three
        // handlers.
        Reg.EventDispatcher.AddEventListener<AppEvent<string>>("doubleVideoRewarded", OnVideoReward);
        Reg.EventDispatcher.AddEventListener<AppEvent>("doubleVideoLoaded", OnVideoLoaded);
        Reg.EventDispatcher.AddEventListener<AppEvent>("doubleVideoClosed", OnVideoClosed);
       
        ShowClue();

        // The rate prompt appears at most once while the "is_rate_us" flag stays set. It needs
        // chapter 1 level 6 or later, or any later chapter: chapter 1 level 5 skips it, and
        // chapter 2 level 1 shows it.
        if(!CPlayerPrefs.GetBool("is_rate_us", false)) {
            if((dialogContext.Chapter == 1 && dialogContext.Level >= 6) || dialogContext.Chapter > 1) {
                DialogUtil.ShowDialog("RateUsDialog");
                CPlayerPrefs.SetBool("is_rate_us", true);
            }
        }

        // The float ad shows at once, and the in-house ad is tried 3 s later.
        ShowAdsIfNeeded();

        if (dialogContext != null && dialogContext.IsVideoAdCheat)
        {
            // Once a second has passed, the incomplete-video penalty in OnVideoCheatInvoke is
            // applied.
            Timer.Schedule (1f, () => {
                OnVideoCheatInvoke ();
            }, this);
        }
        
        FirebaseAnalyticsUtil.recordUserBehavior("Finish_show");
        // The header energy and coin groups get Finish-specific log tags when they have those
        // components.
        EnergyGroup energy = energyGroupButton.GetComponent<EnergyGroup>();
        if(energy != null) {
            energy.SetLogTag("Finish_head_live");
        }
        CoinGroup coin = coinGroupButton.GetComponent<CoinGroup> ();
        if (coin != null) {
            coin.SetLogTag ("Finish_head_coin");
        }
    }

    void ShowRewardButton()
    {
        this.rewardGroup.gameObject.SetActive(true);
        rewardGroup.alpha = 0;
        // If the ad is not loaded yet, the button stays disabled with a spinner until
        // OnVideoLoaded enables it.
        if (AppRewardAd.Double.IsLoadedWhenShow())
        {
            adButton.GetComponent<UnityEngine.UI.Button>().interactable = true;
            PlayVideoButtonAnim(adButton.gameObject);
        }
        else
        {
            adButton.GetComponent<UnityEngine.UI.Button>().interactable = false;
            adButton.ShowLoading(true);
        }
        // Only Coin or SpinReward turns on a container. Any other gift type leaves both hidden,
        // and GetLogTag reports it as "coin".
        mGiftType = GiftManager.Instance.GetWinpageGiftType(LevelManager.Instance.GetDisplayLevel() - 1);
        coinContainer.SetActive(mGiftType == GiftType.Coin);
        spinContainer.SetActive(mGiftType == GiftType.SpinReward);
        PlatformUtils.ReportRealTimeEvent("winpage_reward", "show", GetLogTag());
    }
    /// <summary>
    /// The reward group appears after 0.4 s. The play buttons wait 2.2 s when a reward is offered
    /// and 0.6 s otherwise.
    /// </summary>
    private void PlatButtonAnim(bool isShowRewardBtn)
    {
        float appearDelay = 0.4f;
        float playBtnAppearDelay = 0.6f;
        if (isShowRewardBtn)
        {
            playBtnAppearDelay = 2.2f;
        }

        PlayFadeAndScaleAnim(btn1.gameObject, playBtnAppearDelay);
        PlayFadeAndScaleAnim(btn2.gameObject, playBtnAppearDelay);
        if (isShowRewardBtn)
        {
            PlayFadeAndScaleAnim(rewardGroup.gameObject.gameObject, appearDelay);
        }
    }

    /// <summary>
    /// Scale is zeroed first, then the fade and the scale to 1 run together over 0.5 s after the
    /// same delay, on unscaled time.
    /// </summary>
    private void PlayFadeAndScaleAnim(GameObject button, float delay)
    {
        button.transform.localScale = Vector3.zero;
        DG.Tweening.Sequence s = DG.Tweening.DOTween.Sequence();
        s.Join(CustomUtil.DoGroupFade(button.gameObject, 1f, 0.5f).SetDelay(delay));
        s.Join(button.transform.DOScale(1, 0.5f).SetDelay(delay));
        s.SetUpdate(true);
    }

    void ShowClue()
    {
        // index runs across the clues of every level, so slots fill in level order: levels holding
        // 2, 1 and 3 clues use slots 0 to 5, and slot 6 onward is hidden. clues must have at least
        // as many slots as the chapter has clues in total.
        int index = 0;
        for (int i = 0; i < chapterInfo.LevelList.Length; i++)
        {
            LevelInfo levelInfo = chapterInfo.LevelList[i];
            // When this chapter is at or below the passed chapter, every clue shows as collected.
            // Otherwise a level's clues are collected only if its Order is at or below
            // PassedLevel.
            if (dialogContext.Chapter <= LevelManager.Instance.PassedChapter)
            {
                for (int j = 0; j < levelInfo.Clues.Length; j++)
                {
                    MarkClueCollected(levelInfo.Clues[j], index, true);
                    index++;
                }
            }
            else
            {
                for (int j = 0; j < levelInfo.Clues.Length; j++)
                {
                    if (levelInfo.Order <= LevelManager.Instance.PassedLevel)
                    {
                        MarkClueCollected(levelInfo.Clues[j], index, true);
                    }
                    else
                    {
                        MarkClueCollected(levelInfo.Clues[j], index, false);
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

    void MarkClueCollected(Clue clue, int index, bool isCollected)
    {
        if (isCollected)
        {
            // A collected clue nests the 80x80 sprite inside a background prefab, while an
            // uncollected one places the sprite directly in the slot.
            GameObject prefabImageBg = GameObject.Instantiate(imageCollectedPrefab, clues[index].transform);
            GameObject prefabImage = GameObject.Instantiate(imagePrefab, prefabImageBg.transform);
            prefabImage.GetComponent<RectTransform>().sizeDelta = new Vector2(80, 80);
            prefabImage.GetComponent<UnityEngine.UI.Image>().sprite = clue.GetSprite();
        }
        else // （还没拥有的）放一张黑色剪影
        {
            GameObject prefabImage = GameObject.Instantiate(imagePrefab, clues[index].transform);
            prefabImage.GetComponent<RectTransform>().sizeDelta = new Vector2(80, 80);
            prefabImage.GetComponent<UnityEngine.UI.Image>().sprite = clue.GetSprite();
            // A black tint at 0.6 alpha makes the sprite show as a silhouette.
            prefabImage.GetComponent<UnityEngine.UI.Image>().color = new Color(0, 0, 0, 0.6f);
        }
    }

    void OnDestroy()
    {
        UnRegisterAdCallBack();
    }

    void UnRegisterAdCallBack()
    {
        Reg.EventDispatcher.RemoveEventListener<AppEvent<string>>("doubleVideoRewarded", OnVideoReward);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("doubleVideoLoaded", OnVideoLoaded);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("doubleVideoClosed", OnVideoClosed);
    }

    /// <summary>
    /// The back key takes the same path to the level list as the back button, without its analytics
    /// event.
    /// </summary>
    protected override bool HandleBackEvent()
    {
        OnLevelListClicked();
        return true;
    }

    public void OnBackBtnClicked()
    {
        OnLevelListClicked();
        FirebaseAnalyticsUtil.recordUserBehavior("Finish_head_back");
    }

    public void OnLevelListBtnClicked()
    {
        OnLevelListClicked();
        FirebaseAnalyticsUtil.recordUserBehavior("Finish_list_click");
    }

    public void OnLevelListClicked()
    {
        SceneNavigator.GotoLevelList();
        SoundManager.ClickSound();
    }

    public void OnNextClick()
    {
        SoundManager.ClickSound();
		// If the in-house ad opens on this tap, no navigation happens, and the next tap finds
		// isInHouseAdShown set and goes to the level list. The list is also the target when the 3
		// s timer already showed the ad.
		bool adShownNow = ShowInHouseAd();
		if (!adShownNow)
		{
			if (isInHouseAdShown)
			{
				SceneNavigator.GotoLevelList();
			}
			else if (dialogContext.IsChapterEnd && !string.IsNullOrEmpty(AppStartBridge.Instance.ReferKeyword) && UserStrategy.IsReferNewMode())
			{
				if (dialogContext.Chapter <= LevelManager.Instance.newModeLevelInfos.Count)
				{
					LevelManager.Instance.RecordNewModeLevel(dialogContext.Chapter);
					SceneNavigator.GotoHiddenLevel();
				}
				else
				{
					SceneNavigator.GotoLevel(LevelManager.Instance.CurrentChapter, LevelManager.Instance.CurrentLevel);
				}
			}
			else
			{
				SceneNavigator.GotoLevel(LevelManager.Instance.CurrentChapter, LevelManager.Instance.CurrentLevel);
			}
		}
        // This event is logged on every tap, whichever branch ran.
        FirebaseAnalyticsUtil.recordUserBehavior("Finish_next_click");
    }

    public void OnRewardVideoClicked()
    {
        // The flag is set before the ad shows, so repeated taps and a later OnVideoLoaded do
        // nothing once an ad has been started.
        if(isClickVideoBtn) {
            return;
        }

        if (!AppRewardAd.Double.IsLoadedWhenShow())
        {
            return;
        }

        isClickVideoBtn = true;

        AppRewardAd.Double.ShowAd();
        FirebaseAnalyticsUtil.SendEvent("reward_finish", null);
        if (mGiftType == GiftType.Coin)
        {
            FirebaseAnalyticsUtil.recordUserBehavior("Finsh_double_click");
        }
        else if (mGiftType == GiftType.SpinReward)
        {
            FirebaseAnalyticsUtil.recordUserBehavior("Finsh_luckyspin_click");
        }
        PlatformUtils.LogFBEvent("fb_mobile_add_to_wishlist");
    }

    private void OnVideoReward(AppEvent<string> evt)
    {
        isRewarded = true;
    }

    private void OnVideoLoaded(AppEvent evt)
    {
        if(!isClickVideoBtn && !isRewarded) {
            adButton.GetComponent<UnityEngine.UI.Button>().interactable = true;
            adButton.ShowLoading(false);
            PlayVideoButtonAnim(adButton.gameObject);
        }
    }

    /// <summary>
    /// A gift is granted only if the rewarded event arrived before the close. An ad closed early
    /// just disables the button.
    /// </summary>
    private void OnVideoClosed(AppEvent evt)
    {
        if (isRewarded)
        {
            isRewarded = false;
            adButton.gameObject.SetActive(false);
            OnReward();
        } else 
        {
            adButton.GetComponent<UnityEngine.UI.Button>().interactable = false;
        }
    }

    private void OnReward()
    {
        if (mGiftType == GiftType.SpinReward)
        {
            // Listeners are removed before the spin dialog opens, so ad events raised from there
            // no longer reach this dialog.
            UnRegisterAdCallBack();
            SpinRewardDialogContext ctx = new SpinRewardDialogContext
            {
                IsGuideSpin = false,
                DisableSpinAgain = false,
            };
            DialogUtil.ShowDialogWithContext("SpinRewardDialog", ctx);
        }
        else if (mGiftType == GiftType.Coin)
        {
            AddCoinsAnimation.AddCoins(RewardManager.GetLevelFinishVideoRewardCoins(), adButton.transform.position, true);
        }
        PlatformUtils.ReportRealTimeEvent("winpage_reward", "click", GetLogTag());
    }

    private string GetLogTag()
    {
        if (mGiftType == GiftType.SpinReward)
        {
            return "spin";
        }
        return "coin";
    }

	private void PlayVideoButtonAnim(GameObject buttonObject)
    {
        // One cycle lasts 3.6 s: a 2 s wait, a 0.6 s shadow sweep, two 0.4 s pulses to scale 1.1
        // with a 0.1 s pause after each. SetLoops(-1) repeats it without end.
        float delay = 2f;
        buttonObject.transform.localScale = Vector3.one;
        DG.Tweening.Sequence s = DG.Tweening.DOTween.Sequence();
        s.AppendInterval(delay);
        s.Append(flashShadow.transform.DOLocalMoveX(-startFlashShadowX, 0.6f));
        s.Append(buttonObject.transform.DOScale(1.1f, 0.2f));
        s.Append(buttonObject.transform.DOScale(1f, 0.2f));
        s.AppendInterval(0.1f);
        s.Append(buttonObject.transform.DOScale(1.1f, 0.2f));
        s.Append(buttonObject.transform.DOScale(1f, 0.2f));
        s.AppendInterval(0.1f);
        s.SetLoops(-1);
    }

    void ShowAdsIfNeeded() 
    {
        ShowFloatVideoAd();
        
        Timer.Schedule (3f, () => {
            ShowInHouseAd();
        }, this);
    }

    private void ShowFloatVideoAd()
    {
        if (dialogContext.FloatVideoAd != null)
        {
            dialogContext.FloatVideoAd.ShowAtRandomPosition (floatVideoAdPositions);
        }
    }

    /// <summary>
    /// The in-house ad shows at most once per dialog, and the method returns true only for the call
    /// that actually showed it.
    /// </summary>
    private bool ShowInHouseAd()
    {
        if (isInHouseAdShown)
        {
            return false;
        }
        if (dialogContext.InHouseAdLargeImg != null && dialogContext.InHouseAdLargeImg.IsLoaded())
        {
            InHouseAdDialog.ShowAd(dialogContext.InHouseAdLargeImg);
            isInHouseAdShown = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// This is the penalty for an incomplete video: the energy image appears, and it animates only
    /// when hearts are infinite. It fades out over one second and then spawns the hint tip, while
    /// the heart is consumed at once rather than after the fade.
    /// </summary>
    private void OnVideoCheatInvoke() {
        energyImage.gameObject.SetActive (true);
        Animator playerAnimation = energyImage.GetComponent<Animator> ();
        if (playerAnimation && WalletManager.Instance.IsHeartsInfinite ()) {
            playerAnimation.enabled = true;
        }

        energyImage.DOFade(0, 1).OnComplete (() => {
            GameObject hintTip = GameObject.Instantiate (hintTipPrefab, canvas.transform);
            HintTipAnim tipAnim = hintTip.GetComponent<HintTipAnim>();
            if (tipAnim) {
                tipAnim.SetText("Lose a life with incomplete video.");
            }
        });
        WalletManager.Instance.ConsumeHeart ();
    }

    
    /// <summary>
    /// This does the same as the reminder dialog's play path, recording the context chapter and
    /// then opening the hidden level.
    /// </summary>
    public void ShowHiddenLevel()
    {
        LevelManager.Instance.RecordNewModeLevel(dialogContext.Chapter);
        SceneNavigator.GotoHiddenLevel();
    }
}
